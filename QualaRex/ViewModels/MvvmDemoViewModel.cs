/*
 * View model with only an empty constructor and no state.
 */
using Xamarin.Forms;

using QualaRex.Infrastructure;
using QualaRex.Models;

namespace QualaRex.ViewModels
{
    public class MvvmDemoViewModel
    {
        public MvvmDemoViewModel()
        {
        }
    }
}
