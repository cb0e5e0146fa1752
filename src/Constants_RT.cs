/*
 * Defines static text tables: status messages, labels naming each bet type with its payout ratio,
 * and GroupBtn, whose RefreshInfoUI has an empty body.
 */
using UnityEngine;

/// <summary>
/// These are plain static strings rather than const or readonly, so any code can reassign them at
/// run time.
/// </summary>
public class Constants_RT1
{
    public static string PLACE_YOUR_CHIPS = "Place your chips";
    public static string NO_MORE_PLAY = "No More Play";
    public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
    public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
    internal static string BET_ACCEPTED = "Your bet have been accepted";
    internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
    public static string YOU_WIN = "YOU WIN";
    public static string MIN_ALLOW_BET_10 = "Minimum allowed bet is : 10";
    public static string LAST_CHANCE = "LAST CHANCE";
}

/// <summary>
/// Each value is a display string that pairs a bet type with its payout ratio.
/// </summary>
public class ButtonSplits
{
    public static string TopLine5 = "Topline With Odds 6:1";
    public static string Street3 = "Street With Odds 11:1";
    public static string Split12 = "Split With Odds 2:1";
    public static string Corner4 = "Corner With Odds 8:1";
    public static string Split2 = "Split With Odds 17:1";
    public static string Single1 = "Straight up With Odds 35:1";
    public static string Line6 = "Line With Odds 5:1";
    public static string Split18 = "Split With Odds 1:1";
}

public class GroupBtn : MonoBehaviour
{
    public static void RefreshInfoUI()
    {
    }
}
