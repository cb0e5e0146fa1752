// Stand-in game server's record of one round played by one user, for the admin web API.
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal class RoundRecord
    {
        internal string User;
        internal string GameName;
        internal DateTime Time;
        internal int RoundId;
        internal string Result;
        internal int Bonus;
        internal List<PlacedBet> Bets;
        internal int Played;
        internal int Win;
    }
}
