/*
 * Holds mutable static settings for the attendance flow. ProcessEmployeeURN copies
 * currentAttendanceType and currentValidationType into results that reach its distance step, and
 * skips the branch distance check when the URN equals demoEmployeeURN.
 */
using QualaRex.Services;
using Xamarin.Forms;

namespace QualaRex.Functions {
    public static class GlobalVariables {

        public static string demoEmployeeURN = "38E6127";
        public static int defaultCurrentCheckInOrCheckOut = (int)CheckInOrOut.CheckIn;
        public static string defaultAttendanceCheckInType = "CI";
        public static string defaultAttendanceCheckOutType = "CO";
        public static string defaultValidationType = "P";
        /// <summary>
        /// Static initializers run in textual order, so the default fields must stay above these
        /// current fields, or the current ones would read 0 and null.
        /// </summary>
        public static int currentCheckInOrCheckOut = defaultCurrentCheckInOrCheckOut; 
        public static string currentAttendanceType = defaultAttendanceCheckInType;
        public static string currentValidationType = defaultValidationType;
        /// <summary>
        /// Base address of the attendance service; both service calls are built from it.
        /// </summary>
        public static string attendanceServiceUrl = "https://attendance.example/api/v1.0/qualaRex/";

        public enum CheckInOrOut {
            CheckIn = 0,
            CheckOut = 1
        }

    }
}
