/*
 * Page code-behind that loads its compiled XAML, then binds a new ViewModel as its BindingContext.
 */
using QualaRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QualaRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetail : ContentPage
    {
        public ItemDetail()
        {
            InitializeComponent();

            BindingContext = new ViewModel();
        }
    }
}
