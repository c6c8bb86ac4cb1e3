/*
 * An about page whose two buttons each open a web page in the system-preferred browser. If opening
 * fails, the user sees a warning alert and the exception message is logged as an error.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;

using QualaRex.ViewModels;
using static QualaRex.Functions.General;
using QualaRex.Resx;

namespace QualaRex.Views
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class About : ContentPage
    {
        readonly AboutViewModel _viewModel;

        public About()
        {
            InitializeComponent();

            // The same view model instance is both stored in the field and set as the page's
            // binding context.
            BindingContext = _viewModel = new AboutViewModel();
        }

        /// <summary>
        /// An async void event handler has no awaiting caller, so the exception from the browser
        /// call is handled inside it.
        /// </summary>
        async void HelpButtonClicked(object sender, EventArgs args)
        {
            var uri = new Uri("https://vendor.example/help-and-support/hr-software");

            try
            {
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception e)
            {
                // The alert is awaited before logging, so logging starts only after the user
                // dismisses it.
                await DisplayAlert(AppResources.AlertHelpTitle, AppResources.WarningHelp, AppResources.AlertDefaultOK);
                await LogEntry.CreateAsync(Functions.LoggingEventType.Error, "An error ocurred while trying to open the browser: " + e.Message);
            }
        }

        async void CreateAccountButtonClicked(object sender, EventArgs args)
        {
            var uri = new Uri("https://apps.vendor.example/Account/Register");

            try
            {
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception e)
            {
                // The account button's failure path reuses the help alert's title and text.
                await DisplayAlert(AppResources.AlertHelpTitle, AppResources.WarningHelp, AppResources.AlertDefaultOK);
                await LogEntry.CreateAsync(Functions.LoggingEventType.Error, "An error ocurred while trying to open the browser: " + e.Message);
            }
        }

    }
}
