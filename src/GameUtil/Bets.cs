// One seat bet of a past round, as the history API sends it.
namespace GameUtil
{
    public class Bets
    {
        public string seatNo;

        public Bets(string seatNo, int chips, double prize)
        {
            this.seatNo = seatNo;
        }
    }
}
