// Stand-in for the SmartFox client's IRequest: a request that SmartFox.Send hands to the server.
namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }
}
