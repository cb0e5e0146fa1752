// The status texts of the FC game screen, like SC1's Constants_SC.
namespace FC1
{
    /// <summary>
    /// Every member is a static field, so code reads the texts through the class name, as
    /// Constants_FC.YOU_WIN. None are const or readonly, so assigning one changes that text for
    /// every later reader.
    /// </summary>
    public class Constants_FC
    {
        public static string PLACE_YOUR_CHIPS = "Place your chips";
        public static string NO_MORE_PLAY = "No More Play";
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
        /// <summary>
        /// These two are internal, so only code in the same assembly can read them, unlike the
        /// public texts around them.
        /// </summary>
        internal static string BET_ACCEPTED = "Your bet have been accepted";
        internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
        public static string YOU_WIN = "YOU WIN";
        public static string LAST_CHANCE = "LAST CHANCE";
    }
}
