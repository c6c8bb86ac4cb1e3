/*
 * Builds a fixed list of two check-in choices for a picker, each pairing a short attendance code
 * with a localized label. The list is created fresh in every constructor call.
 */
using System.Collections.Generic;
using QualaRex.Resx;

namespace QualaRex.Models
{
    public class CheckInType
    {
        public string AttendanceType { get; set; }
        public string CheckInTypeString { get; set; }

    }
    public class CheckInPickerModel
    {
        public List<CheckInType> CheckInTypes { get; set; }

        public CheckInPickerModel()
        {
            // Codes are literal strings, while labels are read from AppResources at construction
            // time, so they follow the current culture.
            CheckInTypes = new List<CheckInType>()
            {
                new CheckInType() { AttendanceType = "CI", CheckInTypeString = AppResources.CheckInTypeJournalStart },
                new CheckInType() { AttendanceType = "BL", CheckInTypeString = AppResources.CheckInTypeFoodComeBack}
            };
        }
    }
}
