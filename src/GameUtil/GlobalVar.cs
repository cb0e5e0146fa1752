using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;


namespace GameUtil
{
    public enum GameState
    {
        INITIATED,
        COUNTDOWN,
        WAITING_TO_END_TIME,
        SPINNING,
        SHOWING_RESULT,
        STOP_BETTING,
        STOP_COUNTDOWN,
        INVALID,
        NONE,

    }


    /// <summary>
    /// Tells whether a spin arrived during an open session or while another spin was still
    /// unfinished.
    /// </summary>
    public enum GameSpinState
    {
        /// <summary>
        /// The game carries on as normal.
        /// </summary>
        SESSION,         //PP spinned while there are session opened. Continue game normally
        /// <summary>
        /// The open spin must finish before the new one is handled.
        /// </summary>
        SPINNING         //PP spinned while there is already a spin open. Finish the spin first
    }

    public enum Music
    {

        WHEEL_STOP,
        PLACE_BETS,
        WHEEL_SPIN,
        FINAL_CHANCE,
        WIN,
        COIN_ANIMATION,
        NO_MORE_BET,
        CHIPS,
        BUTTON,
        UNDO,
        INFO_BTN,
        BLACK,
        RED,
        GREEN,
        NO_WIN

    };

    public enum GameDeviceType
    {

        PRINT,
        NORMAL

    };

    /// <summary>
    /// Chooses whether the countdown shows seconds only or minutes and seconds.
    /// </summary>
    public enum TimeFormat
    {

        SEC,
        MIN_SEC

    }

    public enum RandomBet
    {

        FULL,
        PARTIAL,
        NONE

    }

}
