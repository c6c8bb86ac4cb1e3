/*
 * Sets the page title and exposes a command that opens a fixed web address in the system browser
 * through Xamarin.Essentials.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;

using QualaRex.Infrastructure;
using QualaRex.Resx;

namespace QualaRex.ViewModels
{
    public class AboutViewModel : GeneralViewModel
    {
        public Command OpenWebCommand { get; }

        public AboutViewModel()
        {
            Title = "About";
            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://xamarin.com"));
        }
    }
}
