using System;
using QualaRex.Functions;

namespace QualaRex.Services
{
    /// <summary>
    /// Picks the host of the service address for the data store.
    /// </summary>
    public class ApiUriSelecter
    {
        public string ApiUrl => new Uri(GlobalVariables.attendanceServiceUrl).Host;
    }

    public class ApiProfile
    {
        public string Access_token { get; set; }
    }

    public class IdentityModel
    {
        public string id_token { get; set; }
        public string access_token { get; set; }
        public string loggedInAs { get; set; }
    }
}
