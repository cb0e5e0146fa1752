// The winnings of one round, split by section, as the server's lucky reply sends them.
namespace GameUtil
{
    public class TotalWinAmount
    {
        public int singleWin;
        public int doubleWin;
        public int tripleWin;
        public int andarWin;
        public int baharWin;
    }
}
