/*
 * Shows a two-button alert on the main page and returns the label of the button pressed.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QualaRex.Functions
    {
    public class AlertService : IAlertService
        {
        /// <summary>
        /// Shows the alert on the main page.
        /// </summary>
        public async Task<string> Display(string title, string message, string firstButton, string cancel)
            {
            // DisplayAlert gives true for the first button and false for cancel.
            return await Application.Current.MainPage.DisplayAlert(title, message, firstButton, cancel) ? firstButton : cancel;
            }
        }
    }
