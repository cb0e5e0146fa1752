// One played round in an info panel's history list.
using System.Collections.Generic;

namespace GameUtil
{
    /// <summary>
    /// A plain holder whose public fields are set once by the constructor with no checks, so a null
    /// gameId or negative chip counts pass through unchanged.
    /// </summary>
    public class GameHistory
    {
        public int playedChips;
        public int winChips;
        public string gameId;

        public GameHistory(int playedChips, int winChips, string gameId, int bonusSpin, string luckyNo, List<Bets> singleBets, List<Bets> doubleBets, List<Bets> tripleBets, List<GroupBets> groupBets)
        {
            this.playedChips = playedChips;
            this.winChips = winChips;
            this.gameId = gameId;
        }
    }
}
