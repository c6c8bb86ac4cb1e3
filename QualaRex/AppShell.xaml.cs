/*
 * Builds the shell from its XAML, then maps two route names to page types so navigating by those
 * strings creates those pages.
 */
using QualaRex.Resx;
using QualaRex.Views;
using Xamarin.Forms;

namespace QualaRex
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute("itemdetailpage", typeof(ItemDetail));
            Routing.RegisterRoute("newitempage", typeof(Page));
        }
	}
}
