// Stand-in game server's bet: a stake on one seat or on a group of seats of one section, and its prize.
using System.Collections.Generic;

namespace GameServer
{
    internal class PlacedBet
    {
        // The client's group_id, or null for a plain {seat, bet}.
        internal string Group;
        internal List<string> Seats = new List<string>();
        internal int Chips;
        internal string Section;
        internal int Outcomes;
        internal int Prize;

        // A group of one seat is shown as a seat bet in the history.
        internal bool IsGroup
        {
            get { return Seats.Count > 1; }
        }
    }
}
