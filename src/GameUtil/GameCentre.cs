/*
 * Declares the callbacks a game controller must provide: two read-only properties, lifecycle calls
 * (init, stop, clear, timer) and a family of Update...Response methods. Some of these receive
 * already-decoded values, while others receive the SmartFox command string with its raw SFSObject.
 * The interface is internal, so only code in the same assembly can implement or call it, and it
 * enforces no call order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Sfs2X.Entities.Data;

namespace GameUtil {
    internal interface GameCentre {

        int gameTimeR { get; }
        string gameNameR { get; }

        //GameState
        void StopGame();
        void UpdateGameTimer(int seconds, bool hideTimer);
        void ClearGame();

        void InitGame(string gameID);

        /// <summary>
        /// Init and reconnect share an identical parameter list, so an implementer gets the same
        /// state snapshot of balance, limits, power spin and history in both cases.
        /// </summary>
        void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted);

        void UpdateReconnectResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted);

        /// <summary>
        /// A single call delivers the spin result together with the win, the new balance, the
        /// history and the power spin state.
        /// </summary>
        void UpdateLuckyResponse(string luckyNumber,
                                                        bool hasWin,
                                                        int winAmount,
                                                        TotalWinAmount TWA,
                                                        List<SpinHistory> spinHistory,
                                                        int bal,
                                                        string gID,
                                                        bool powerSpinM,
                                                        int powerSpinV);

        /// <summary>
        /// These methods pass the command name and the whole payload, which leaves reading the
        /// fields to the implementer.
        /// </summary>
        void UpdateCheckNetworkResponse(string cmd, SFSObject obj);

        void UpdateStopResponse(string cmd, SFSObject obj);

        void UpdateBonusResponse(bool powerMode, int powerValue);

        void UpdateResetResponse(string roomID, int gameTime);

        void UpdateBetSavedResponse(string cmd, SFSObject obj);

        void UpdateClaimTicketResponse(string cmd, SFSObject obj);

        void UpdateAutoClaimResponse(string cmd, SFSObject obj);

        void UpdateClaimTodayTicketResponse(string cmd, SFSObject obj);

        void UpdateNotClaimedResponse(string cmd, SFSObject obj);

        void UpdateDeleteResponse(string cmd, SFSObject obj);

        void UpdateBetResponse(int bal, int betInplay);

        void UpdateStopBettingResponse();

        void UpdateBetNotSavedResponse();

        void UpdateClearResponse(int bal, int betInplay);

        /// <summary>
        /// Takes the ISFSObject interface rather than the concrete SFSObject used by the
        /// command-style methods.
        /// </summary>
        void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay);

        void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr);

        void UpdateTransferPointResponse(int transferP);

        void UpdateAdjustPointResponse(int transferP);

    }

}
