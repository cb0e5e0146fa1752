// Stand-in for the SmartFox client's SmartFox: queued events, dispatched only in ProcessEvents, to and from the in-process server.
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        private readonly SFSUserManager userManager = new SFSUserManager();
        private ILocalServer server;
        private ConfigData config;
        private SFSUser mySelf;
        private float lagInterval;
        private float nextPing;
        private bool lagMonitorRunning;

        // Events are always queued for ProcessEvents, as in the thread-safe mode that src sets.
        public bool ThreadSafeMode { get; set; } = true;
        public bool IsConnected { get; private set; }
        // The in-process connection is settled within Connect, so it is never pending.
        public bool IsConnecting { get { return false; } }
        /// <summary>
        /// Always false in this stub, whereas the real client reports true once UDP has been
        /// initialised through InitUDP.
        /// </summary>
        public bool UdpInited { get { return false; } }
        public string CurrentZone { get; private set; }
        public Room LastJoinedRoom { get; private set; }
        public IUserManager UserManager { get { return userManager; } }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            EventListenerDelegate existing;
            listeners.TryGetValue(eventType, out existing);
            listeners[eventType] = existing + listener;
        }

        public void RemoveAllEventListeners()
        {
            listeners.Clear();
        }

        // Dispatches the events queued before this call; events raised meanwhile wait for the next call.
        public void ProcessEvents()
        {
            for (int n = queue.Count; n > 0 && queue.Count > 0; n--)
            {
                BaseEvent evt = queue.Dequeue();
                EventListenerDelegate listener;
                if (listeners.TryGetValue(evt.Type, out listener) && listener != null)
                {
                    listener(evt);
                }
            }
        }

        // Reaches the server registered in this process; the configured host is never dialled.
        public void Connect(ConfigData cfg)
        {
            if (IsConnected)
            {
                return;
            }
            config = cfg;
            ILocalServer candidate = LocalServer.Current;
            IsConnected = candidate != null && candidate.Accept(this);
            server = IsConnected ? candidate : null;
            Raise(SFSEvent.CONNECTION, "success", IsConnected);
        }

        public void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            ILocalServer old = server;
            DropSession();
            old.Disconnected(this);
            Raise(SFSEvent.CONNECTION_LOST, "reason", "manual");
        }

        public void Send(IRequest request)
        {
            if (!IsConnected)
            {
                return;
            }
            LoginRequest login = request as LoginRequest;
            if (login != null && login.ZoneName == null)
            {
                login.ZoneName = config.Zone;
            }
            server.Handle(this, request);
        }

        // While enabled, PING_PONG carries the server's lag every interval seconds of engine time.
        public void EnableLagMonitor(bool enabled, int interval)
        {
            StopLagMonitor();
            if (enabled && IsConnected)
            {
                lagInterval = interval;
                nextPing = Time.time + interval;
                lagMonitorRunning = true;
                EngineDriver.OnFrame += TickLagMonitor;
                EngineDriver.OnReset += StopLagMonitor;
            }
        }

        private void TickLagMonitor()
        {
            if (Time.time >= nextPing)
            {
                nextPing += lagInterval;
                Raise(SFSEvent.PING_PONG, "lagValue", server.Lag);
            }
        }

        private void StopLagMonitor()
        {
            if (lagMonitorRunning)
            {
                lagMonitorRunning = false;
                EngineDriver.OnFrame -= TickLagMonitor;
                EngineDriver.OnReset -= StopLagMonitor;
            }
        }

        private void DropSession()
        {
            IsConnected = false;
            server = null;
            LeaveZone();
        }

        private void LeaveZone()
        {
            StopLagMonitor();
            mySelf = null;
            CurrentZone = null;
            LastJoinedRoom = null;
            userManager.Clear();
        }

        private void Raise(string type, params object[] keysAndValues)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                args[(string)keysAndValues[i]] = keysAndValues[i + 1];
            }
            queue.Enqueue(new SFSEvent(type, args));
        }

        // ---- Called by the in-process server (ILocalServer) to answer this client. ----

        internal void ReceiveLogin(int userId, string userName, string zone)
        {
            mySelf = new SFSUser(userId, userName, true);
            userManager.Add(mySelf);
            CurrentZone = zone;
            // The LOGIN event's data is always an empty SFSObject here, whereas the real client
            // carries whatever the server's login step sent back.
            Raise(SFSEvent.LOGIN, "user", mySelf, "data", new SFSObject());
        }

        internal void ReceiveLoginError(short code, string serverMessage)
        {
            Raise(SFSEvent.LOGIN_ERROR, "errorCode", code, "errorMessage", SFSErrorCodes.GetErrorMessage(code, serverMessage));
        }

        internal void ReceiveUserVariables(IDictionary<string, string> variables)
        {
            foreach (KeyValuePair<string, string> v in variables)
            {
                mySelf.SetVariable(v.Key, v.Value);
            }
            Raise(SFSEvent.USER_VARIABLES_UPDATE, "user", mySelf, "changedVars", new List<string>(variables.Keys));
        }

        internal void ReceiveRoomJoin(int roomId, string roomName, bool isGame)
        {
            LastJoinedRoom = new Room(roomId, roomName, isGame);
            Raise(SFSEvent.ROOM_JOIN, "room", LastJoinedRoom);
        }

        // This client's user left the room it last joined.
        internal void ReceiveUserExitRoom()
        {
            Room room = LastJoinedRoom;
            LastJoinedRoom = null;
            Raise(SFSEvent.USER_EXIT_ROOM, "room", room, "user", mySelf);
        }

        internal void ReceiveExtension(string cmd, ISFSObject parameters)
        {
            Raise(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", parameters, "sourceRoom", LastJoinedRoom == null ? -1 : LastJoinedRoom.Id);
        }

        internal void ReceiveLogout()
        {
            LeaveZone();
            Raise(SFSEvent.LOGOUT);
        }

        internal void ReceiveConnectionLost(string reason)
        {
            DropSession();
            Raise(SFSEvent.CONNECTION_LOST, "reason", reason);
        }
    }
}
