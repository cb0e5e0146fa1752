// One group (row, column, ...) bet of a past round, as the history API sends it.
namespace GameUtil
{
    public class GroupBets
    {
        public GroupBets(string group, string seatNo, int chips, double prize)
        {
        }
    }
}
