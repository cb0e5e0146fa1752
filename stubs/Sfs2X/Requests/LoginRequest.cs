// Stand-in for the SmartFox client's LoginRequest: user name, password, zone and extra login parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class LoginRequest : IRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            UserName = userName;
            Password = password;
            ZoneName = zoneName;
            Parameters = parameters;
        }

        internal string UserName { get; }
        internal string Password { get; }
        internal string ZoneName { get; set; }
        internal ISFSObject Parameters { get; }
    }
}
