// Stand-in for the game's SmartFox zone with its game extension and its admin web API, in process and in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.Networking;

namespace GameServer
{
    public class Server : ILocalServer
    {
        private const int LobbyRoomId = 1;
        private const string LobbyRoomName = "Lobby";

        private static Server registered;

        internal readonly ServerSettings Settings;
        private readonly Dictionary<string, Account> accounts;
        private readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<RoundRecord> records = new List<RoundRecord>();
        private int nextUserId = 1;
        private int nextRoundId = 1001;

        public Server(ServerSettings settings)
        {
            Settings = settings ?? new ServerSettings();
            accounts = Account.Load(Settings.AccountsFile);
            foreach (string name in RoomRules.GameRooms)
            {
                rooms[name] = new GameRoom(this, name, LobbyRoomId + 1 + rooms.Count, NextRoundId());
            }
        }

        // New connections are refused while set (CONNECTION success=false); open ones stay.
        public bool RefuseConnections { get; set; }

        // Milliseconds that the clients' lag monitors report in PING_PONG.
        public int Lag { get; set; }

        // Becomes the server that SmartFox.Connect reaches and the WWW/UnityWebRequest transport; rounds tick each frame.
        public void Register()
        {
            if (registered != null && registered != this)
            {
                EngineDriver.OnFrame -= registered.Tick;
                EngineDriver.OnReset -= registered.DropAllSessions;
            }
            if (registered != this)
            {
                EngineDriver.OnFrame += Tick;
                EngineDriver.OnReset += DropAllSessions;
            }
            registered = this;
            LocalServer.Current = this;
            WebTransport.Handler = url => WebApi.Answer(url, records);
        }

        public void DropConnection(string user, string reason)
        {
            Session session = Find(user);
            if (session != null)
            {
                Remove(session);
                session.Client.ReceiveConnectionLost(reason);
            }
        }

        // Tells the room's players `stop`, gives back the round's stakes and idles the room until someone joins again.
        public void StopRoom(string room)
        {
            GameRoom gameRoom = rooms[room];
            foreach (Session player in gameRoom.Players.ToList())
            {
                Send(player, "stop", new SFSObject());
                player.Room = null;
            }
            gameRoom.Stop();
        }

        // `adjust_points` deducts: taken from the balance when it covers them, as the client does.
        public void SendAdjustPoints(string user, int points)
        {
            Account account = accounts[user];
            if (account.Balance >= points)
            {
                account.Balance -= points;
            }
            SendPoints(user, "adjust_points", points);
        }

        // `transfer_points` adds to the balance.
        public void SendTransferPoints(string user, int points)
        {
            accounts[user].Balance += points;
            SendPoints(user, "transfer_points", points);
        }

        // The next round of that room ends on this result (in the room's own form, e.g. "472" for TC1).
        public void SetNextResult(string room, string result)
        {
            if (!RoomRules.IsResult(room, result))
            {
                throw new ArgumentException("not a result of " + room + ": " + result);
            }
            rooms[room].NextResult = result;
        }

        public int Balance(string user)
        {
            return accounts[user].Balance;
        }

        internal int NextRoundId()
        {
            return nextRoundId++;
        }

        internal void Record(RoundRecord record)
        {
            records.Add(record);
        }

        internal void Send(Session session, string cmd, ISFSObject data)
        {
            // The reply reaches the client object at once, inside this call and with no network
            // between them, whereas a real SmartFox server delivers it later over the connection.
            session.Client.ReceiveExtension(cmd, data);
        }

        // The user variables name, balance (text) and rooms, sent at login and again whenever the account's balance changes.
        internal void SendUserVariables(Account account)
        {
            Session session = Find(account.Name);
            if (session != null)
            {
                session.Client.ReceiveUserVariables(new Dictionary<string, string>
                {
                    { "name", account.Name },
                    { "balance", account.Balance.ToString() },
                    { "rooms", string.Join(",", account.Rooms) }
                });
            }
        }

        bool ILocalServer.Accept(SmartFox client)
        {
            if (RefuseConnections)
            {
                return false;
            }
            sessions.Add(new Session { Client = client });
            return true;
        }

        void ILocalServer.Disconnected(SmartFox client)
        {
            Session session = sessions.FirstOrDefault(s => s.Client == client);
            if (session != null)
            {
                Remove(session);
            }
        }

        void ILocalServer.Handle(SmartFox client, IRequest request)
        {
            Session session = sessions.FirstOrDefault(s => s.Client == client);
            if (session == null)
            {
                return;
            }
            if (request is LoginRequest)
            {
                Login(session, (LoginRequest)request);
            }
            else if (request is LogoutRequest && session.Account != null)
            {
                LeaveRoom(session);
                session.Account = null;
                client.ReceiveLogout();
            }
            else if (request is ExtensionRequest && session.Account != null)
            {
                ExtensionRequest ext = (ExtensionRequest)request;
                Extension(session, ext.Command, (SFSObject)ext.Parameters);
            }
        }

        private void Login(Session session, LoginRequest login)
        {
            SFSObject data = login.Parameters as SFSObject;
            string version = data == null ? null : data.Get("game_version") as string;
            Account account;
            accounts.TryGetValue(login.UserName ?? "", out account);
            if (string.IsNullOrEmpty(login.UserName) || string.IsNullOrEmpty(login.Password))
            {
                session.Client.ReceiveLoginError(200, "Empty username or password");
            }
            else if (CompareVersions(version, Settings.MinVersion) < 0)
            {
                session.Client.ReceiveLoginError(204, "Client version " + version + " is below " + Settings.MinVersion);
            }
            else if (account == null)
            {
                session.Client.ReceiveLoginError(202, "Unknown user " + login.UserName);
            }
            else if (account.Password != login.Password)
            {
                session.Client.ReceiveLoginError(201, "Wrong password");
            }
            else if (session.Account != null || sessions.Any(s => s.Account == account))
            {
                session.Client.ReceiveLoginError(203, "User " + login.UserName + " is already logged in");
            }
            else
            {
                session.Account = account;
                session.UserId = nextUserId++;
                // Any zone name the client sends is echoed back as the login's zone, whereas a
                // real SmartFox server refuses a login to a zone it does not define.
                session.Client.ReceiveLogin(session.UserId, account.Name, login.ZoneName);
                SendUserVariables(account);
                session.Client.ReceiveRoomJoin(LobbyRoomId, LobbyRoomName, false);
            }
        }

        private void Extension(Session session, string cmd, SFSObject data)
        {
            GameRoom room = session.Room;
            switch (cmd)
            {
                case "join_room":
                    string name = data.Get("room_name") as string ?? "";
                    GameRoom target;
                    if (!session.Account.Rooms.Contains(name) || !rooms.TryGetValue(name, out target))
                    {
                        SFSObject error = new SFSObject();
                        error.PutLong("error_code", 1);
                        Send(session, "join_room", error);
                        return;
                    }
                    LeaveRoom(session);
                    session.Room = target;
                    target.Join(session, Time.time);
                    session.Client.ReceiveRoomJoin(target.Id, target.Name, true);
                    break;
                case "spawnMe":
                    if (room != null)
                    {
                        Send(session, "init", room.Init(session, Time.time));
                    }
                    break;
                case "bet":
                    if (room != null)
                    {
                        Bet(session, room, data);
                    }
                    break;
                case "close_game":
                    if (room != null)
                    {
                        LeaveRoom(session);
                        session.Client.ReceiveUserExitRoom();
                        session.Client.ReceiveRoomJoin(LobbyRoomId, LobbyRoomName, false);
                    }
                    break;
                case "change_password":
                    if (session.Account.Password == data.Get("old_password") as string)
                    {
                        session.Account.Password = data.Get("new_password") as string;
                        Send(session, "password_change_success", new SFSObject());
                    }
                    else
                    {
                        Send(session, "password_change_invalid", new SFSObject());
                    }
                    break;
            }
        }

        // {bets:[{seat, bet}]} or {bets:[{group_id, seats:[{seat}], bet}]}: all are taken if every seat is the room's
        // and the total fits the balance (reply `bet` {balance, inplay}), else none (the same reply with inplay 0).
        private void Bet(Session session, GameRoom room, SFSObject data)
        {
            List<PlacedBet> placed = new List<PlacedBet>();
            bool valid = true;
            foreach (SFSObject item in (data.Get("bets") as ISFSArray) ?? new SFSArray())
            {
                PlacedBet bet = new PlacedBet { Group = item.Get("group_id") as string, Chips = Number(item.Get("bet")) };
                ISFSArray seats = item.Get("seats") as ISFSArray;
                if (seats == null)
                {
                    bet.Seats.Add(item.Get("seat") as string);
                }
                else
                {
                    foreach (SFSObject seat in seats)
                    {
                        bet.Seats.Add(seat.Get("seat") as string);
                    }
                }
                valid &= bet.Chips > 0 && bet.Seats.Count > 0 && bet.Seats.All(s =>
                {
                    string section;
                    int outcomes;
                    bool ok = RoomRules.TrySection(room.Name, s, out section, out outcomes)
                        && (bet.Section == null || bet.Section == section);
                    bet.Section = section;
                    bet.Outcomes = outcomes;
                    return ok;
                });
                placed.Add(bet);
            }
            if (placed.Count == 0)
            {
                return;
            }
            valid = valid && room.TryBet(session.Account, placed);
            SFSObject reply = new SFSObject();
            reply.PutInt("balance", session.Account.Balance);
            reply.PutInt("inplay", valid ? room.InPlay(session.Account) : 0);
            Send(session, "bet", reply);
            if (valid)
            {
                SendUserVariables(session.Account);
            }
        }

        private void SendPoints(string user, string cmd, int points)
        {
            Session session = Find(user);
            if (session != null)
            {
                SFSObject data = new SFSObject();
                data.PutInt(cmd, points);
                Send(session, cmd, data);
                // In a game the client keeps the balance itself, less the chips it has not sent yet: only the lobby takes it.
                if (session.Room == null)
                {
                    SendUserVariables(session.Account);
                }
            }
        }

        private void Tick()
        {
            foreach (GameRoom room in rooms.Values)
            {
                room.Tick(Time.time);
            }
        }

        // After EngineDriver.Reset the old clients are gone and time restarts: sessions end silently, rooms idle.
        private void DropAllSessions()
        {
            sessions.Clear();
            foreach (GameRoom room in rooms.Values)
            {
                room.Stop();
            }
        }

        private Session Find(string user)
        {
            return sessions.FirstOrDefault(s => s.Account != null && s.Account.Name == user);
        }

        private void Remove(Session session)
        {
            LeaveRoom(session);
            sessions.Remove(session);
        }

        private void LeaveRoom(Session session)
        {
            if (session.Room != null)
            {
                session.Room.Players.Remove(session);
                session.Room = null;
            }
        }

        private static int Number(object value)
        {
            return value is int || value is long ? Convert.ToInt32(value) : 0;
        }

        // Versions compare part by part as numbers: "1.10" > "1.9"; a missing version is the lowest.
        private static int CompareVersions(string a, string b)
        {
            if (string.IsNullOrEmpty(a))
            {
                return -1;
            }
            string[] x = a.Split('.');
            string[] y = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p = i < x.Length ? Part(x[i]) : 0;
                int q = i < y.Length ? Part(y[i]) : 0;
                if (p != q)
                {
                    return p.CompareTo(q);
                }
            }
            return 0;
        }

        private static int Part(string s)
        {
            int n;
            return int.TryParse(new string(s.TakeWhile(char.IsDigit).ToArray()), out n) ? n : 0;
        }
    }
}
