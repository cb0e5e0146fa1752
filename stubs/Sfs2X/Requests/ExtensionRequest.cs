// Stand-in for the SmartFox client's ExtensionRequest: a command with parameters for the zone's or a room's extension.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room, bool useUDP)
        {
            Command = extCmd;
            Parameters = parameters ?? new SFSObject();
            Room = room;
        }

        internal string Command { get; }
        internal ISFSObject Parameters { get; }
        internal Room Room { get; }
    }
}
