/*
 * Keeps one SmartFox client alive in a Unity component that survives scene loads, and connects it
 * to a fixed host, zone and TCP port as soon as the object wakes. The client runs in thread-safe
 * mode, so its events wait in a queue until FixedUpdate drains them. They then reach handler
 * methods, which pass them on to public Action callbacks and in a few cases open UI panels or
 * popups themselves. A failed or lost connection sets a retry flag, and Update counts that flag
 * down in one-second ticks before building a new client through InitSmartFox. Login, logout, room
 * joins and generic extension calls all go through the same static client, so InitSmartFox must
 * have run before any of them.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;
using Random = UnityEngine.Random;
using Aptitude;

namespace Aptitude
{
    public class SFSConnect : MonoBehaviour
    {
        // singleton
        private static SFSConnect mInstance;

        /// <summary>
        /// Static, so every SFSConnect shares one client. InitSmartFox replaces it, and from then
        /// on every method here talks to the newest client.
        /// </summary>
        private static SmartFox sfs;

        /// <summary>
        /// Subscribers set these callbacks. Each one stays null until something assigns it, and
        /// every handler checks for null before invoking.
        /// </summary>
        public Action<bool> onConnection;
        public Action<string> onConnectionLost;
        public Action<int> onPingPong;
        public Action onLoginSuccess;
        public Action<string, string> onLoginError;
        public Action onLogout;
        public Action<string> onRoomJoined;
        public Action<string> onRoomJoinError;
        public Action onUDPInitSuccess;
        public Action<string> onUDPInitFailure;
        public Action onUserLeaveRoom;
        public Action<string, string, string> onUserDataReceived;
        public Action<string, ISFSObject> onExtensionResponse;

        private string defaultHost = "203.0.113.10";
        private string defaultZone = "KheloIndiaSSPHP";
        private int defaultTcpPort = 9938;
        /// <summary>
        /// Seconds left in the current one-second tick of the reconnect countdown in Update. A
        /// failed or lost connection resets it to 1.
        /// </summary>
        private float timeLeft = 1f;

        /// <summary>
        /// Both times come from Time.time, in seconds. A connect that takes 8 seconds or more marks
        /// the link as slow.
        /// </summary>
        private double conAttemptStartTime;
        private double conAttemptEndTime;
        /// <summary>
        /// Sticky flag: it is only ever OR-ed to true, so once one slow connect sets it, it stays
        /// set for the life of this component.
        /// </summary>
        private bool slowInternetConnectivity;
        /// <summary>
        /// The counter is increased before it is compared with MAX_RETRY_ATTEMPTS (2). Only a count
        /// of 1 schedules a retry, and a count of 2 reports final failure. A successful connection
        /// resets it to 0.
        /// </summary>
        private int noOfRetryAttempts = 0;
        private static int MAX_RETRY_ATTEMPTS = 2;
        /// <summary>
        /// Number of one-second ticks Update waits before reconnecting, so roughly three seconds.
        /// </summary>
        private static int RECONNECT_WAIT_TIME = 3;
        /// <summary>
        /// reconnectCounter counts elapsed ticks. canAttempt opens the countdown in Update and is
        /// cleared when a reconnect starts or a connection succeeds.
        /// </summary>
        int reconnectCounter;
        bool canAttempt;

        #region Invokation/Callbacks
        /// <summary>
        /// Finds the first SFSConnect in the loaded scenes on first use and caches it. It returns
        /// null while none exists.
        /// </summary>
        public static SFSConnect Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<SFSConnect>();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Looks the user up in the current client's user manager, so the client must already be
        /// initialized.
        /// </summary>
        public User GetUserById(int userId)
        {
            return sfs.UserManager.GetUserById(userId);
        }

        public bool IsSlowInternetConnectivity
        {
            get { return slowInternetConnectivity; }
        }

        public static bool IsConnected
        {
            get { return sfs != null && sfs.IsConnected; }
        }

        public static bool IsInitialized
        {
            get { return sfs != null; }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // Connecting here, together with DontDestroyOnLoad, means the connection starts once
            // and outlives scene changes.
            InitSmartFox();
        }

        public void InitSmartFox()
        {
            //create instance
            if (sfs != null)
            {
                // Detaches the handlers from the previous client so its late events can no longer
                // reach this component before it is replaced.
                sfs.RemoveAllEventListeners();
                sfs = null;
            }
            sfs = new SmartFox();
            // In thread-safe mode events are queued until ProcessEvents runs in FixedUpdate. That
            // is why the listeners added after Connect still receive this attempt's CONNECTION
            // result.
            sfs.ThreadSafeMode = true;
            ConfigData sfsConfigData = new ConfigData();
            sfsConfigData.Host = defaultHost;
            sfsConfigData.Port = defaultTcpPort;
            sfsConfigData.Zone = defaultZone;
            sfsConfigData.Debug = false;
            sfsConfigData.UseBlueBox = false;
            // The timer starts just before Connect. The connect duration is measured from here to
            // OnConnection.
            conAttemptStartTime = Time.time;
            sfs.Connect(sfsConfigData);

            sfs.AddEventListener(SFSEvent.CONFIG_LOAD_SUCCESS, OnConfigFileLoaded);
            sfs.AddEventListener(SFSEvent.CONFIG_LOAD_FAILURE, OnConfigFileLoadFailed);
            sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.LOGOUT, OnLogout);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
            sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);

            // Registers the client-side messages for these login error codes. The messages arrive
            // later as errorMessage in OnLoginError.
            SFSErrorCodes.SetErrorMessage(200, "Empty username or password..");
            SFSErrorCodes.SetErrorMessage(201, "Incorrect pasword");
            SFSErrorCodes.SetErrorMessage(202, "Invalid Username");
            SFSErrorCodes.SetErrorMessage(203, "User already logged In");
            SFSErrorCodes.SetErrorMessage(204, "Please upgrade to the latest version to continue playing Triple Chance.");
            SFSErrorCodes.SetErrorMessage(206, "Need Authentication");
            SFSErrorCodes.SetErrorMessage(207, "Network error");
        }

        //SFSEvent.CONNECTION
        void OnConnection(BaseEvent evt)
        {
            // The start time is set in InitSmartFox when the attempt is made, and again in
            // OnConfigFileLoaded where a config file is loaded first.
            conAttemptEndTime = Time.time;
            if ((bool)evt.Params["success"])
            {
                noOfRetryAttempts = 0;
                canAttempt = false;
                // Example: start at 2.0 s and end at 10.5 s gives 8.5, which is at least 8, so the
                // slow flag becomes true.
                slowInternetConnectivity |= (conAttemptEndTime - conAttemptStartTime) >= 8;
                if (onConnection != null)
                {
                    onConnection(true);
                }
            }
            else
            {
                timeLeft = 1;
                // First failure: the count goes from 0 to 1, which is below 2, so the retry panel
                // opens and Update schedules a reconnect. If the next attempt also fails, the
                // count reaches 2 and listeners get onConnection(false).
                noOfRetryAttempts++;
                if (noOfRetryAttempts < MAX_RETRY_ATTEMPTS)
                {
                    UIManager.Instance.EnablePanel(PanelType.RetryConnection, true);
                    canAttempt = true;
                }
                else
                {
                    if (onConnection != null)
                    {
                        onConnection(false);
                    }
                }
            }
        }
        //SFSEvent.CONNECTION_LOST
        void OnConnectionLost(BaseEvent evt)
        {
            Debug.Log("Connection Lost");
            // Uses the same counter as OnConnection. Example: a loss right after a successful
            // connect takes it from 0 to 1 and schedules one automatic reconnect.
            noOfRetryAttempts++;
            if (noOfRetryAttempts < MAX_RETRY_ATTEMPTS)
            {
                canAttempt = true;
            }
            timeLeft = 1;
            if (onConnectionLost != null)
            {
                // get the reason
                string resaon = (string)evt.Params["reason"];

                // show the error
                onConnectionLost("Connection was lost; reason is: " + resaon);
            }
        }

        void OnPingPong(BaseEvent evt)
        {
            // lagValue arrives only once the lag monitor started in OnLogin is running.
            if (onPingPong != null)
                onPingPong((int)evt.Params["lagValue"]);
        }

        #region Login and Logout
        //SFSEvent.LOGIN
        void OnLogin(BaseEvent evt)
        {
            Debug.Log("OnLogin Success");
            if (onLoginSuccess != null)
            {
                onLoginSuccess();
            }

            // Starts lag monitoring with a 10-second interval. PING_PONG events, and so
            // onPingPong, begin only after a successful login.
            sfs.EnableLagMonitor(true, 10);
        }

        //SFSEvent.LOGIN_ERROR
        void OnLoginError(BaseEvent evt)
        {
            Debug.Log("OnLogin Error");
            if (onLoginError != null)
            {
                string code = evt.Params["errorCode"].ToString();
                onLoginError((string)evt.Params["errorMessage"], code);
            }
        }

        //SFSEvent.LOGOUT
        void OnLogout(BaseEvent evt)
        {
            if (onLogout != null)
            {
                onLogout();
            }
        }
        #endregion

        #region Join and Leave Rooms
        //SFSEvent.ROOM_JOIN
        void OnRoomJoin(BaseEvent evt)
        {
            // Cancels any earlier keep-alive so repeated room joins never stack timers. The new
            // one first fires 120 seconds after the join, then every 120 seconds.
            CancelInvoke("SendNeverExpireSessionRequest");
            InvokeRepeating("SendNeverExpireSessionRequest", 120, 120);
            Room room = (Room)evt.Params["room"];
            Debug.Log("Room join succes " + room.Name);
            // Game rooms report their name through onRoomJoined. Every other room reports through
            // onUDPInitSuccess instead.
            if (room.IsGame)
            {
                if (onRoomJoined != null)
                {
                    onRoomJoined(room.Name);
                }
            }
            else
            {
                if (!sfs.UdpInited)
                {
                    if (onUDPInitSuccess != null)
                    {
                        onUDPInitSuccess();
                    }
                }
                else
                {
                    if (onUDPInitSuccess != null)
                    {
                        onUDPInitSuccess();
                    }
                }
            }
        }
        //SFSEvent.ROOM_JOIN_ERROR
        void OnRoomJoinError(BaseEvent evt)
        {
            if (onRoomJoinError != null)
                onRoomJoinError("Room join failed: " + (string)evt.Params["errorMessage"]);
        }
        //SFSEvent.USER_EXIT_ROOM
        void OnUserLeaveRoom(BaseEvent evt)
        {
            Room room = (Room)evt.Params["room"];
            User user = (User)evt.Params["user"];

            // Reacts only when the local user leaves a game room. Other users leaving, and exits
            // from non-game rooms, are ignored.
            if (room.IsGame && user.IsItMe)
            {
                if (onUserLeaveRoom != null)
                    onUserLeaveRoom();
            }
        }
        #endregion

        #region UDP Init, When Join Room or After UDP communication init
        //SFSEvent.USER_VARIABLES_UPDATE
        void OnUserVarUpdate(BaseEvent evt)
        {
            // Any variable that is missing stays an empty string. If a name appears twice, the
            // later value wins.
            string userName = "";
            string userWalletAmt = "";
            string userRoomsData = "";
            List<UserVariable> userVars = ((SFSUser)evt.Params["user"]).GetVariables();

            foreach (UserVariable uv in userVars)
            {
                if (uv.Name == "name") userName = uv.GetStringValue();
                if (uv.Name == "rooms") userRoomsData = uv.GetStringValue();
                if (uv.Name == "balance") userWalletAmt = uv.GetStringValue();
            }

            if (onUserDataReceived != null)
                onUserDataReceived(userName, userWalletAmt, userRoomsData);
        }

        #endregion

        #region Process Messages from Server
        //SFSEvent.EXTENSION_RESPONSE
        void OnExtensionResponse(BaseEvent evt)
        {
            //incoming command name
            string cmd = (string)evt.Params["cmd"];

            //incoming params
            ISFSObject respData = (SFSObject)evt.Params["params"];

            // Subscribers see every reply first, whatever its command. The switch below then adds
            // fixed UI reactions for a few commands.
            if (onExtensionResponse != null)
            {
                onExtensionResponse(cmd, respData);
            }

            switch (cmd)
            {
                // A join_room reply that arrives here is handled as a refusal: it shows the
                // not-authorized alert and logs error_code from the reply.
                case "join_room":
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.NOT_AUTHORIZED);
                    Debug.Log("room join failed " + respData.GetLong("error_code"));
                    break;
                case "password_change_invalid":
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_INVALID);
                    break;
                case "password_change_success":
                    // The password panel is hidden before the success alert is shown.
                    UIManager.Instance.passwordChangePanel.SetActive(false);
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_MSG);
                    break;
            }
        }
        #endregion

        #region Callback for Load And Unload
        void OnConfigFileLoaded(BaseEvent evt)
        {
            Debug.Log("Config File Found ");
            conAttemptStartTime = Time.time;
        }


        void OnConfigFileLoadFailed(BaseEvent evt)
        {
            Debug.Log("Config File Not Found");
        }
        #endregion

        #endregion

        #region Send Request To server 

        // Generic extension request sender.
        public void SendExtensionRequest(string cmd, ISFSObject requestData)
        {
            // Replies are scoped to the last joined room. Before any join that value is null, and
            // the request goes to the zone-level extension; the final false keeps it on TCP.
            Room lastRoom = sfs.LastJoinedRoom;
            ExtensionRequest extReq = new ExtensionRequest(cmd, requestData, lastRoom, false);
            sfs.Send(extReq);
        }

        // Join Room After JOIN_REQ && Name has been set
        public void JoinRoom(string roomName)
        {
            Debug.Log("roomName: " + roomName);
            // Rooms are joined through the join_room extension command. The outcome comes back
            // either as a ROOM_JOIN event or as a join_room extension reply.
            ISFSObject loginData = new SFSObject();
            loginData.PutText("room_name", roomName);
            loginData.PutText("game_version", Application.version);
            loginData.PutText("game_type", "M");
            SendExtensionRequest("join_room", loginData);
        }

        void SendNeverExpireSessionRequest()
        {
            // The keep-alive sends an empty "dummy" command, and only while connected and inside a
            // game room.
            if (sfs.IsConnected)
            {
                Room lastRoom = sfs.LastJoinedRoom;
                if (lastRoom != null)
                {
                    if (lastRoom.IsGame)
                    {
                        SendExtensionRequest("dummy", new SFSObject());
                    }
                }
            }
        }

        //Send new login req

        /*
         * Login request contains roomName and other data
         */
        public void SendLoginRequest(string username, string password)
        {
            // Login carries a fixed room name, the app version and the device identifier as extra
            // data, and targets the zone the client is configured with.
            ISFSObject data = new SFSObject();
            data.PutText("room_name", "TC1");
            data.PutText("game_version", Application.version);
            data.PutText("mac_address",SystemInfo.deviceUniqueIdentifier);
            data.PutText("device_type", "M");
	        sfs.Send(new LoginRequest(username, password, sfs.CurrentZone, data));
        }

        public void SendLogoutRequest()
        {
            sfs.Send(new LogoutRequest());
        }
        #endregion

        /* to be called from every scene */
        public void Reconnect()
        {
            // If the client exists and is already connected, listeners are told at once instead of
            // reconnecting.
            if (!IsInitialized)
                InitSmartFox();
            else if (IsConnected)
            {
                // Listeners hear success right away even though no new connection event will fire.
                if (onConnection != null)
                    onConnection(true);
            }
            else
                InitSmartFox();
        }

        #region Game Loop
        void FixedUpdate()
        {
            // Drains the queued client events, so every handler above runs on Unity's main thread
            // at the fixed-step rate.
            if (sfs != null)
                sfs.ProcessEvents();
        }
        void Update()
        {
            // The countdown runs only while the client is idle, neither connected nor connecting,
            // and a retry is allowed. Example: after a failure, the counter reaches 1, 2 and then
            // 3 at about one second each, and at 3 it resets and InitSmartFox runs once.
            if (IsInitialized && !sfs.IsConnected && !sfs.IsConnecting && canAttempt)
            {
                timeLeft -= Time.deltaTime;
                if (timeLeft < 0f)
                {
                    timeLeft = 1f;
                    reconnectCounter++;
                    if (reconnectCounter == RECONNECT_WAIT_TIME)
                    {
                        reconnectCounter = 0;
                        canAttempt = false;
                        InitSmartFox();
                    }
                }
            }
        }
        #endregion

        public void OnApplicationQuit()
        {
            if (sfs.IsConnected)
            {
                // Removing the handlers before Disconnect stops the resulting CONNECTION_LOST from
                // starting the retry logic while the app closes.
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }
        }
    }
}
