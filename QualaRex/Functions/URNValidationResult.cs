/*
 * Outcomes of an attendance check: GetCurrentLocation sets LocatedAndValid or a DeviceLocation
 * value, and ProcessEmployeeURN adds network, service response code and branch distance failures.
 */
namespace QualaRex.Functions
    {
    public enum URNValidationResult
        {
        LocatedAndValid,
        NoInternetConnection,
        NoWebResponse,
        EmployeeNotInBranch,
        EmployeeNotActive,
        BranchInactive,
        BranchNotDefined,
        BranchLocationUndefined,
        DeviceLocationNotDefined,
        DeviceLocationMocked,
        DeviceLocationNotSupported,
        DeviceLocationNotEnabled,
        DeviceLocationPermissionDenied,
        InvalidURN
        }
    }
