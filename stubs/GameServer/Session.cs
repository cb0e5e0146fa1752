// Stand-in game server's session: one connected SmartFox client, its logged-in account and its game room.
using Sfs2X;

namespace GameServer
{
    internal class Session
    {
        internal SmartFox Client;
        // Null until login and after logout.
        internal Account Account;
        internal int UserId;
        // Null while in the lobby room (or not logged in).
        internal GameRoom Room;
    }
}
