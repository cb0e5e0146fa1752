// Stand-in for the SmartFox client's SFSEvent: the event type names that src listens to.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public class SFSEvent : BaseEvent
    {
        public const string CONFIG_LOAD_SUCCESS = "configLoadSuccess";
        public const string CONFIG_LOAD_FAILURE = "configLoadFailure";
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string PING_PONG = "pingPong";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string USER_EXIT_ROOM = "userExitRoom";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string EXTENSION_RESPONSE = "extensionResponse";

        internal SFSEvent(string type, IDictionary<string, object> args) : base(type, args)
        {
        }
    }
}
