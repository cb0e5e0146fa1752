// Stand-in link between the SmartFox client stand-in and a server in the same process (no sockets).
using Sfs2X.Requests;

namespace Sfs2X.Util
{
    // The server side of the link; it answers through SmartFox's internal Receive* methods.
    internal interface ILocalServer
    {
        // The lag in milliseconds that the lag monitor reports.
        int Lag { get; }

        // A client connects; false refuses it.
        bool Accept(SmartFox client);

        // A connected client sends a LoginRequest, LogoutRequest or ExtensionRequest.
        void Handle(SmartFox client, IRequest request);

        // A client closed its connection itself.
        void Disconnected(SmartFox client);
    }
}
