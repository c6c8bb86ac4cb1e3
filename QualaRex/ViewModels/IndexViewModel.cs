using QualaRex.Infrastructure;
using QualaRex.Resx;

namespace QualaRex.ViewModels
{
    /// <summary>
    /// View model for the start page, which binds its title.
    /// </summary>
    public class IndexViewModel : GeneralViewModel
    {
        public IndexViewModel()
        {
            Title = AppResources.TitleIndex;
        }
    }
}
