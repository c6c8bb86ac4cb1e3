/*
 * Property bag for one attendance validation: a success flag and response code, the employee's
 * identifiers and name, branch and current coordinates as separate doubles, an integer accuracy
 * setting, attendance and validation types, a validation file string, notes and a
 * URNValidationResult.
 */
using QualaRex.Functions;

namespace QualaRex.Models {
    public class EmployeeAttendanceValidationDetails
    {
        public bool Success { get; set; }
        public string ResponseCode { get; set; }
        public string URN { get; set; }
        public string Name { get; set; }
        public string LastName1 { get; set; }
        public double BranchLatitude { get; set; }
        public double BranchLongitude { get; set; }
        public double CurrentLatitude { get; set; }
        public double CurrentLongitude { get; set; }
        public int AttendanceLocationAccuracySetting { get; set; }
        public string AttendanceType { get; set; }
        public string ValidationFile { get; set; }
        public string ValidationType { get; set; }
        public string Notes { get; set; }
        public URNValidationResult Result {get; set;}
    }
}
