// Stand-in for the SmartFox client's BaseEvent: an event type and its parameters by name.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public class BaseEvent
    {
        internal BaseEvent(string type, IDictionary<string, object> args)
        {
            Type = type;
            Params = args;
        }

        public string Type { get; }
        public IDictionary<string, object> Params { get; }
    }
}
