/*
 * Pairs a Xamarin.Essentials Location with a URNValidationResult, using public fields.
 */
using QualaRex.Functions;
using Xamarin.Essentials;

namespace QualaRex.Models
{
    public class DeviceLocationDetails
    {
        public Location location;
        public URNValidationResult Result;
    }
}
