// FC (room FC1): its jobs, run through the host's scene on simulated time.
using System.Linq;
using Aptitude;
using FC1;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays room FC1 end to end through its UI. Each test logs the test user in, enters the room
    /// from the lobby, and clicks chips, seats and the action buttons by their scene paths. It then
    /// checks the on-screen texts against the game component's state and the test server's balance.
    /// Tests move simulated time with EngineDriver.RunSeconds and Until, so stop betting, the
    /// result spin and the next round happen inside one test. Short() rounds give 12 s of betting
    /// and 4 s of result, which keeps that cycle brief.
    /// </summary>
    public class FCTests : SceneTest
    {
        /// <summary>
        /// Every path below starts from this game instance under the camera's container, with scene
        /// names joined by '/'.
        /// </summary>
        const string Game = "Main Camera/gameContainer/GameFC(Clone)";

        /// <summary>
        /// Looked up again on each use, so it follows whatever game object sits at that path now.
        /// </summary>
        static GameFC G => Find(Game).GetComponent<GameFC>();
        static string Status => TextOf(Game + "/instructionPanel/msgTxt");
        static string Balance => TextOf(Game + "/balanceTxt");
        static string InPlay => TextOf(Game + "/inplayTxt");
        /// <summary>
        /// The shared alert popup that error messages open; tests read its message and close it
        /// with its OK button.
        /// </summary>
        static PopupPanel Alert => UI.popupManager.alertPopup;

        // Logs alice in and enters FC1 from the lobby.
        void Enter(ServerSettings settings = null)
        {
            // EnterRoom returns once the lobby reports the player in game and the status asks for
            // chips, so every test starts inside an open betting window.
            Start(settings);
            EnterRoom<GameFC>("alice", "alice123", "FC1", g => UI.lobbyState == LobbyState.IN_GAME && Status == Constants_FC.PLACE_YOUR_CHIPS);
        }

        static ServerSettings Short() => new ServerSettings { BettingSeconds = 12, ResultSeconds = 4 };

        /// <summary>
        /// Picks a chip by its index among the chip buttons, not by value; from the asserts, index
        /// 1 is 20, 2 is 50, 3 is 100, 5 is 500 and 6 is 1000.
        /// </summary>
        static void Chip(int index) => Click(Game + "/betChipsController/betChips" + index);

        /// <summary>
        /// right: true sends a right click, which takes one chip of the selected value off the seat
        /// instead of adding one (see ClearDoubleRepeatAndRemove).
        /// </summary>
        static void Bet(string seat, bool right = false) => Click(Game + "/betBtnContainer/" + seat, right);

        /// <summary>
        /// The chips on the seat as its own button records them, 0 when the seat is empty.
        /// </summary>
        static int On(string seat) => Find(Game + "/betBtnContainer/" + seat).GetComponent<Button_FC>().betButtonValue;

        static bool Interactable(string button) => Find(Game + "/" + button).GetComponent<Button>().interactable;

        // A seat bet past the balance: refused with the not-enough-points message, nothing taken.
        static void BetPastBalance(string seat)
        {
            // Read first, so the last check proves nothing was deducted.
            string balance = Balance;
            Chip(9);
            Bet(seat);
            Assert.Equal(Constants_FC.NOT_ENOUGH_POINTS, Status);
            Assert.Equal(Constants_FC.NOT_ENOUGH_POINTS, Alert.messageText.text);
            Assert.Equal(0, On(seat));
            Assert.Equal(balance, Balance);
            // Closes the alert, so later checks such as Alert.gameObject.activeSelf start from a
            // hidden popup.
            Alert.okButton.onClick.Invoke();
        }

        // Enters with short rounds, makes 112 the next result, bets 100 on 112 and 50 on 00 (a bet past the balance refused)
        // and returns the round's id as the room shows it.
        string EnterAndBetOn112()
        {
            Enter(Short());
            // Set before any bet so the coming spin lands on 112; the round id is read now because
            // a new one shows when the next round starts.
            server.SetNextResult("FC1", "112");
            string round = TextOf(Game + "/roomIDTxt");
            // Chip 3 puts 100 on 112 and chip 2 puts 50 on 00: 150 in play, 4850 left.
            Chip(3);
            Bet("112");
            Chip(2);
            Bet("00");
            BetPastBalance("01");
            return round;
        }

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            Enter();
            Assert.Equal("5000", Balance);
            Assert.Equal("5000", TextOf("Main Camera/header/balanceText"));
            // The room id is 10FC0 and one digit; on entry the countdown reads between 50 and 59
            // seconds.
            Assert.Matches("^10FC0[0-9]$", TextOf(Game + "/roomIDTxt"));
            Assert.Matches("^00:5[0-9]$", TextOf(Game + "/timerTxt"));
            for (int i = 0; i < 10; i++)
            {
                // Each of the 10 score card entries must show one of the game's card values.
                Assert.Contains(TextOf(Game + "/scoreCard/gamehistoryObjs" + i + "/child0/child0"), G.CardValueI);
            }
            Assert.Equal(52, Find(Game + "/betBtnContainer").transform.childCount);

            // The lag of the next PING_PONG (every 10 s) is taken off the countdown once.
            server.Lag = 2500;
            // left is the engine time at which the countdown should end; if only elapsed time came
            // off, left - Time.time - gameTime would stay 0, and the 2500 ms lag taken off once
            // makes it about 2.5, inside 2 to 4.
            float left = G.gameTime + Time.time;
            EngineDriver.RunSeconds(10.5f);
            Assert.InRange(left - Time.time - G.gameTime, 2, 4);

            // A reconnect while the countdown runs: one countdown goes on, and a bonus result shows its marker.
            var history = Enumerable.Range(0, 10).Select(i => new GameUtil.SpinHistory("112", i == 0 ? 2 : 1)).ToList();
            // The reconnect reports 40 s left; 2.05 s later the timer reads 38, which one
            // countdown gives, while two running countdowns would have taken off more.
            G.UpdateReconnectResponse(5000, 0, "1000", 40, "", 1000, 1000, 1000, false, 1, history, true);
            EngineDriver.RunSeconds(2.05f);
            Assert.Equal(38, G.gameTime);
            Assert.True(G.scoreCard.gamehistoryObjs[0].GetChild(1).gameObject.activeSelf);
            Assert.False(G.scoreCard.gamehistoryObjs[1].GetChild(1).gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void BetsOnSeatsAndRandomSeatsWithTheirErrors()
        {
            Enter(new ServerSettings { DoubleBetLimit = 500, TripleBetLimit = 500 });
            Chip(2);
            // Chip index 2 is the 50 chip.
            Assert.Equal(50, G.betChipsController.curSelectedChip);
            // Two clicks on 00 and one on 112 stack 100 and 50; the 150 in play comes off 5000,
            // leaving 4850.
            Bet("00");
            Bet("00");
            Bet("112");
            Assert.Equal(100, On("00"));
            Assert.Equal(50, On("112"));
            Assert.Equal("150", InPlay);
            Assert.Equal("4850", Balance);
            BetPastBalance("01");

            // The random buttons bet the chosen chip on 5, 10, 15, 20 seats, replacing the bets before.
            Chip(1);
            // Each random button puts the 20 chip on this many seats and drops the bets before, so
            // the amount in play is seats × 20 (5 × 20 = 100 up to 20 × 20 = 400), always taken
            // from the full 5000.
            int[] seats = { 5, 10, 15, 20 };
            for (int i = 0; i < 4; i++)
            {
                Click(Game + "/randButton" + i);
                // The game's seat dictionary and the seat buttons must agree on the count.
                Assert.Equal(seats[i], G.seatBetDict.Count(b => b.Value == 20));
                Assert.Equal(seats[i], GameFC.betButtons.Count(b => b.betButtonValue == 20));
                Assert.Equal((seats[i] * 20).ToString(), InPlay);
                Assert.Equal((5000 - seats[i] * 20).ToString(), Balance);
            }
            Assert.False(Alert.gameObject.activeSelf);

            // Past the room's seat limit: nothing is placed.
            Chip(6);
            // 1000 a seat is past the seat limit, and the refusal also leaves the earlier random
            // bets gone: 0 in play and 5000.
            Click(Game + "/randButton0");
            Assert.Equal(Constants_FC.MAX_LIMIT_REACHED, Status);
            Assert.Equal("0", InPlay);
            Assert.Equal("5000", Balance);

            // Ten seats of 500 take the whole balance: all placed, no error; fifteen are more than it holds.
            Chip(5);
            // 10 × 500 = 5000 fits exactly and leaves 0.
            Click(Game + "/randButton1");
            Assert.Equal("5000", InPlay);
            Assert.Equal("0", Balance);
            Assert.False(Alert.gameObject.activeSelf);
            // 15 × 500 = 7500 is more than the 5000 held, so the 10 bets before stay and the
            // not-enough-points alert opens.
            Click(Game + "/randButton2");
            Assert.Equal(10, G.seatBetDict.Count);
            Assert.Equal("5000", InPlay);
            Assert.Equal(Constants_FC.NOT_ENOUGH_POINTS, Status);
            Assert.True(Alert.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void ClearDoubleRepeatAndRemove()
        {
            Enter(Short());
            // Chip 3 is 100: two on 00 and one on 10, then a right click takes one off 00, so 100
            // + 100 = 200 are in play and 4800 are left.
            Chip(3);
            Bet("00");
            Bet("00");
            Bet("10");
            Bet("00", right: true);
            Assert.Equal(100, On("00"));
            Assert.Equal("200", InPlay);
            Assert.Equal("4800", Balance);

            // Double doubles every seat: 200 + 200 = 400 in play, 4600 left.
            Click(Game + "/doubleBtn");
            Assert.Equal(200, On("00"));
            Assert.Equal(200, On("10"));
            Assert.Equal("400", InPlay);
            Assert.Equal("4600", Balance);

            // Clear returns every chip and turns clear and double off until a bet is placed again.
            Click(Game + "/clearBtn");
            Assert.Equal(0, On("00"));
            Assert.Equal("0", InPlay);
            Assert.Equal("5000", Balance);
            Assert.False(Interactable("clearBtn"));
            Assert.False(Interactable("doubleBtn"));

            // Doubling past the seat limit (1000) is refused.
            Chip(6);
            // Doubled, the 1000 bet would be 2000, past the seat limit of 1000, so it stays 1000.
            Bet("01");
            Click(Game + "/doubleBtn");
            Assert.Equal(Constants_FC.MAX_LIMIT_REACHED, Status);
            Assert.Equal(1000, On("01"));
            Click(Game + "/clearBtn");

            Chip(3);
            Bet("00");
            Bet("112");
            BetPastBalance("01");
            // Waits for the round's bets to be accepted, then for the next betting window, which
            // starts with empty seats and repeat on.
            Until(() => Status == Constants_FC.BET_ACCEPTED);
            Until(() => Status == Constants_FC.PLACE_YOUR_CHIPS);
            Assert.Equal(0, On("00"));
            Assert.True(Interactable("repeatBtn"));
            // The balance after the round depends on its result, so it is read here; repeat puts
            // the 200 back on and takes it off this value.
            int balance = int.Parse(Balance);
            Click(Game + "/repeatBtn");
            Assert.Equal(100, On("00"));
            Assert.Equal(100, On("112"));
            Assert.Equal("200", InPlay);
            Assert.Equal((balance - 200).ToString(), Balance);
            NoErrors();
        }

        [Fact]
        public void StopBettingSendsTheBetsAndTheReplyIsAccepted()
        {
            Enter(Short());
            Chip(3);
            // 200 on 00 and 100 on 112: 300 goes to the server when betting closes, leaving 5000 −
            // 300 = 4700, and the chips stay on the seats.
            Bet("00");
            Bet("00");
            Bet("112");
            BetPastBalance("01");
            Until(() => Status == Constants_FC.BET_ACCEPTED);
            Assert.Equal(4700, server.Balance("alice"));
            Assert.Equal("4700", Balance);
            Assert.Equal("300", InPlay);
            Assert.Equal(200, On("00"));
            NoErrors();
        }

        [Fact]
        public void TheResultSpinsShowsTheWinAndTheNextRoundStarts()
        {
            string round = EnterAndBetOn112();

            // The wheels turn over time: moving, and the win not shown yet.
            Transform outer = G.wheelController.outerWheel.transform;
            // The resting angle; the wait below passes only once the spin has moved the wheel, and
            // the win dialog must still be hidden at that point.
            float rest = outer.eulerAngles.z;
            Until(() => outer.eulerAngles.z != rest);
            Assert.False(G.winDialog.gameObject.activeSelf);
            Until(() => G.winDialog.gameObject.activeSelf);
            // 13 slots a wheel: for 112 the outer wheel stops 12 slots round (about 332.31°) and
            // the inner wheel 1 slot round (about 27.69°), compared to 2 decimals.
            float slot = 360f / 13;
            Assert.Equal(12 * slot, outer.eulerAngles.z, 2);
            Assert.Equal(1 * slot, G.wheelController.innerWheel.transform.eulerAngles.z, 2);
            Assert.True(G.wheelController.highlight.frame.activeSelf);
            Assert.Equal("K", TextOf(Game + "/wheelController/resultObj/child0"));
            // A 5200 win on the 100 placed on 112: 5000 − 150 staked + 5200 = 10050, both on
            // screen and on the server.
            Assert.Equal("5200", G.winDialog.winTxt.text);
            Assert.Equal("5200", TextOf(Game + "/winTxt"));
            Assert.Equal("10050", Balance);
            Assert.Equal(10050, server.Balance("alice"));
            Assert.Equal("K", TextOf(Game + "/scoreCard/gamehistoryObjs0/child0/child0"));
            // The newest score card entry shows K and the suit sprite at index 1.
            Assert.Same(G.CardSuiteI[1], G.scoreCard.gamehistoryObjs[0].GetChild(0).GetChild(1).GetComponent<Image>().sprite);
            Assert.Equal(Constants_FC.YOU_WIN, Status);

            // In the next round the id is new, the 12 s countdown reads 00:10 to 00:12, and the
            // seats and the in-play total are clear.
            Until(() => Status == Constants_FC.PLACE_YOUR_CHIPS);
            Assert.NotEqual(round, TextOf(Game + "/roomIDTxt"));
            Assert.Matches("^00:1[0-2]$", TextOf(Game + "/timerTxt"));
            Assert.Equal("0", InPlay);
            Assert.Equal(0, On("112"));
            NoErrors();
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForPickedDates()
        {
            string round = EnterAndBetOn112();
            // Waits until the next round has started with the seats cleared, so the history holds
            // the finished round.
            Until(() => Status == Constants_FC.PLACE_YOUR_CHIPS && G.seatBetDict.Count == 0);

            Click(Game + "/infoBtn");
            Transform rows = G.infoPanel.gameHistoryCont.transform.GetChild(0).GetChild(0);
            Until(() => rows.childCount == 1, 2);
            // The one history row for that round: 150 played and 5200 won.
            HistoryItem_FC row = rows.GetChild(0).GetComponent<HistoryItem_FC>();
            Assert.Equal(round, row.gameIDTxt.text);
            Assert.Equal("150", row.playTxt.text);
            Assert.Equal("5200", row.winTxt.text);
            Assert.Equal("WIN", row.resultTxt.text);
            // The end total is play minus win: 150 − 5200 = −5050.
            Assert.Equal("-5050", TextOf(Game + "/infoPanel/endPTotalT"));

            // A failed request hides the tab's overlay; the public opener also loads on the closed panel.
            ClickWithRequestsFailing(Game + "/infoPanel/historyBtn");
            Assert.False(G.infoPanel.historyloadingpanel.activeSelf);
            Click(Game + "/infoPanel/closeBtn");
            G.infoPanel.OnHistoryClicked(false);
            Until(() => !G.infoPanel.historyloadingpanel.activeSelf, 2);

            // A range picked on the two calendars: from the 1st to today, then one day that is not today.
            Click(Game + "/infoPanel/reportBtn");
            CalendarController from = G.infoPanel.reportCalender0, to = G.infoPanel.reportCalender1;
            // Only the from-calendar is set here; the report for that range must hold the round's
            // 150 staked and 5200 won.
            PickDay(from, 0, 1);
            Click(Game + "/infoPanel/reportViewBtn");
            Transform reports = G.infoPanel.reportCont.transform.GetChild(0).GetChild(0);
            Until(() => reports.childCount == 1 && Report(reports).betTxt.text == "150.00", 2);
            Assert.Equal("5200.00", Report(reports).wonTxt.text);
            // A failed report request hides the overlay and gives the view button back.
            ClickWithRequestsFailing(Game + "/infoPanel/reportBtn", Game + "/infoPanel/reportViewBtn");
            Assert.False(G.infoPanel.reportloadingpanel.activeSelf);
            Assert.True(G.infoPanel.reportViewBtn.interactable);
            // Day 2 when today is the 1st and day 1 otherwise, so the one-day range never holds
            // today's round and the report shows 0.00.
            int other = System.DateTime.Now.Day == 1 ? 2 : 1;
            PickDay(from, 0, other);
            PickDay(to, 0, other);
            Click(Game + "/infoPanel/reportViewBtn");
            Until(() => reports.childCount == 1 && Report(reports).betTxt.text == "0.00", 2);
            NoErrors();
        }

        /// <summary>
        /// The first row of the report list.
        /// </summary>
        static ReportItem_JJ Report(Transform reports) => reports.GetChild(0).GetComponent<ReportItem_JJ>();
    }
}
