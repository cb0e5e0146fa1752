// Stand-in game server's game room: its players and its rounds on engine time (countdown, stop_betting, lucky, reset).
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    internal class GameRoom
    {
        internal readonly string Name;
        internal readonly int Id;
        internal readonly List<Session> Players = new List<Session>();
        internal string NextResult;
        internal int RoundId;

        private readonly Server server;
        private readonly Random random;
        // Newest first, at most 10.
        private readonly List<string> results = new List<string>();
        private readonly Dictionary<Account, List<PlacedBet>> bets = new Dictionary<Account, List<PlacedBet>>();
        private bool running;
        private bool betting;
        private bool stopSent;
        private float endTime;
        private float resetTime;

        internal GameRoom(Server server, string name, int id, int firstRoundId)
        {
            this.server = server;
            Name = name;
            Id = id;
            RoundId = firstRoundId;
            random = new Random(id);
            for (int i = 0; i < 10; i++)
            {
                results.Add(RoomRules.NewResult(name, random));
            }
        }

        private ServerSettings Settings
        {
            get { return server.Settings; }
        }

        // A round starts when the first player joins an idle room; it idles after a round that ends with no players.
        internal void Join(Session session, float now)
        {
            Players.Add(session);
            if (!running)
            {
                running = true;
                StartRound(now);
            }
        }

        internal SFSObject Init(Session session, float now)
        {
            SFSObject init = Limits();
            init.PutInt("id", session.UserId);
            init.PutInt("balance", session.Account.Balance);
            init.PutInt("inPlay", InPlay(session.Account));
            init.PutInt("spin_no", RoundId);
            init.PutInt("sec", betting ? (int)Math.Ceiling(Math.Max(0, endTime - now)) : 0);
            init.PutSFSArray("result", History());
            init.PutBool("power_spin_mode", false);
            init.PutInt("power_spin_value", 1);
            init.PutBool("started", betting);
            return init;
        }

        // Bets are taken until the countdown ends; the stake leaves the balance at once.
        internal bool TryBet(Account account, List<PlacedBet> placed)
        {
            int total = placed.Sum(b => b.Chips);
            if (!betting || total > account.Balance)
            {
                return false;
            }
            account.Balance -= total;
            Bets(account).AddRange(placed);
            return true;
        }

        internal int InPlay(Account account)
        {
            List<PlacedBet> list;
            return bets.TryGetValue(account, out list) ? list.Sum(b => b.Chips) : 0;
        }

        // Ends the current round without a result: stakes go back, the room idles.
        internal void Stop()
        {
            foreach (KeyValuePair<Account, List<PlacedBet>> entry in bets)
            {
                entry.Key.Balance += entry.Value.Sum(b => b.Chips);
                server.SendUserVariables(entry.Key);
            }
            bets.Clear();
            Players.Clear();
            running = false;
            betting = false;
        }

        internal void Tick(float now)
        {
            if (!running)
            {
                return;
            }
            if (betting && !stopSent && now >= endTime - Settings.StopBettingBefore)
            {
                stopSent = true;
                SendAll("stop_betting", new SFSObject());
            }
            if (betting && now >= endTime)
            {
                EndRound(now);
            }
            else if (!betting && now >= resetTime)
            {
                if (Players.Count == 0)
                {
                    running = false;
                    return;
                }
                RoundId = server.NextRoundId();
                StartRound(now);
                SFSObject reset = Limits();
                reset.PutInt("spin_no", RoundId);
                reset.PutInt("sec", (int)Math.Ceiling(Settings.BettingSeconds));
                SendAll("reset", reset);
            }
        }

        private void StartRound(float now)
        {
            betting = true;
            stopSent = false;
            endTime = now + Settings.BettingSeconds;
        }

        private void EndRound(float now)
        {
            betting = false;
            resetTime = now + Settings.ResultSeconds;
            string result = NextResult ?? RoomRules.NewResult(Name, random);
            NextResult = null;
            results.Insert(0, result);
            results.RemoveRange(10, results.Count - 10);

            Dictionary<Account, SFSObject> wins = new Dictionary<Account, SFSObject>();
            foreach (KeyValuePair<Account, List<PlacedBet>> entry in bets)
            {
                wins[entry.Key] = Settle(entry.Key, entry.Value, result);
            }
            bets.Clear();

            foreach (Session player in Players.ToList())
            {
                SFSObject lucky;
                if (!wins.TryGetValue(player.Account, out lucky))
                {
                    lucky = new SFSObject();
                }
                lucky.PutText("tc", result);
                lucky.PutInt("gid", RoundId);
                lucky.PutInt("psv", 1);
                lucky.PutBool("psa", false);
                lucky.PutSFSArray("lucky_nos", History());
                server.Send(player, "lucky", lucky);
            }
        }

        // Pays the winning bets, records the round and returns the player's win fields of `lucky`.
        private SFSObject Settle(Account account, List<PlacedBet> placed, string result)
        {
            Dictionary<string, int> won = new Dictionary<string, int>
            {
                { "single", 0 }, { "double", 0 }, { "triple", 0 }, { "andhar", 0 }, { "bahar", 0 }
            };
            foreach (PlacedBet bet in placed)
            {
                string winner = RoomRules.Winner(Name, result, bet.Section);
                bool hit = bet.Seats.Any(s => RoomRules.Same(Name, s) == winner);
                bet.Prize = hit ? (int)((long)bet.Chips * bet.Outcomes / bet.Seats.Count) : 0;
                won[bet.Section] += bet.Prize;
            }
            int win = won.Values.Sum();
            account.Balance += win;
            server.SendUserVariables(account);
            server.Record(new RoundRecord
            {
                User = account.Name,
                GameName = Name,
                Time = DateTime.Now,
                RoundId = RoundId,
                Result = result,
                Bonus = 1,
                Bets = placed,
                Played = placed.Sum(b => b.Chips),
                Win = win
            });

            SFSObject fields = new SFSObject();
            fields.PutInt("win", win);
            fields.PutInt("single_bet_won", won["single"]);
            fields.PutInt("double_bet_won", won["double"]);
            fields.PutInt("triple_bet_won", won["triple"]);
            if (Name == "AB1")
            {
                fields.PutInt("andhar_bet_won", won["andhar"]);
                fields.PutInt("bahar_bet_won", won["bahar"]);
            }
            fields.PutInt("balance", account.Balance);
            return fields;
        }

        private List<PlacedBet> Bets(Account account)
        {
            List<PlacedBet> list;
            if (!bets.TryGetValue(account, out list))
            {
                list = new List<PlacedBet>();
                bets[account] = list;
            }
            return list;
        }

        private SFSArray History()
        {
            SFSArray history = new SFSArray();
            foreach (string result in results)
            {
                SFSObject entry = new SFSObject();
                entry.PutText("lucky_no", result);
                entry.PutInt("bonus", 1);
                history.AddSFSObject(entry);
            }
            return history;
        }

        private SFSObject Limits()
        {
            SFSObject limits = new SFSObject();
            limits.PutText("rules", Name + ": a seat pays its stake times the section's outcomes over the seats it covers.");
            limits.PutInt("single_bet_limit", Settings.SingleBetLimit);
            limits.PutInt("double_bet_limit", Settings.DoubleBetLimit);
            limits.PutInt("triple_bet_limit", Settings.TripleBetLimit);
            return limits;
        }

        private void SendAll(string cmd, SFSObject data)
        {
            foreach (Session player in Players.ToList())
            {
                server.Send(player, cmd, data);
            }
        }
    }
}
