// Stand-in for the SmartFox client's LogoutRequest: leaves the zone, keeping the connection.
namespace Sfs2X.Requests
{
    public class LogoutRequest : IRequest
    {
    }
}
