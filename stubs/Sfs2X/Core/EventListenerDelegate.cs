// Stand-in for the SmartFox client's EventListenerDelegate: a listener of SmartFox events.
namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);
}
