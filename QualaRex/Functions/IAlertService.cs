/*
 * Shows a two-button alert; CheckForPermissionAsync compares the returned string with the
 * firstButton text.
 */
using System.Threading.Tasks;

namespace QualaRex.Functions
    {
    public interface IAlertService
        {
        Task<string> Display(string title, string message, string firstButton, string cancel);
        }
    }
