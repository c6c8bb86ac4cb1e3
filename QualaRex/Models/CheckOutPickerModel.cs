/*
 * Builds a fixed list of two check-out choices for a picker, each pairing a short attendance code
 * with a localized label. The list is created fresh in every constructor call.
 */
using System.Collections.Generic;
using QualaRex.Resx;

namespace QualaRex.Models
{
    public class CheckOutType
    {
        public string AttendanceType { get; set; }
        public string CheckOutTypeString { get; set; }

    }
    public class CheckOutPickerModel
    {
        public List<CheckOutType> CheckOutTypes { get; set; }

        public CheckOutPickerModel()
        {
            // Codes are literal strings, while labels are read from AppResources at construction
            // time, so they follow the current culture.
            CheckOutTypes = new List<CheckOutType>()
            {
                new CheckOutType() { AttendanceType = "CO", CheckOutTypeString = AppResources.CheckOutTypeJournalEnd },
                new CheckOutType() { AttendanceType = "OL", CheckOutTypeString = AppResources.CheckOutTypeFoodStart}
            };
        }
    }
}
