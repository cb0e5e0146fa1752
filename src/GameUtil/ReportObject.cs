// One row of an info panel's report: the points of a date range.
namespace GameUtil
{
    /// <summary>
    /// A plain holder filled by one constructor call; nothing is checked, so a null date or
    /// negative amounts reach readers exactly as given.
    /// </summary>
    public class ReportObject
    {
        public string date;
        /// <summary>
        /// The amounts are doubles, so fractional chips and points are kept rather than truncated.
        /// </summary>
        public double playChips;
        public double wonChips;
        public double claimedChips;
        public double unclaimedChips;
        public double stockezPoint;
        public double ntpPoint;

        /// <summary>
        /// Each argument goes to the field of the same name, in the order the fields are declared.
        /// </summary>
        public ReportObject(string date, double playChips, double wonChips, double claimedChips, double unclaimedChips, double stockezPoint, double ntpPoint)
        {
            this.date = date;
            this.playChips = playChips;
            this.wonChips = wonChips;
            this.claimedChips = claimedChips;
            this.unclaimedChips = unclaimedChips;
            this.stockezPoint = stockezPoint;
            this.ntpPoint = ntpPoint;
        }
    }
}
