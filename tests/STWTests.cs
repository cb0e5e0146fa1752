// STW's jobs (room STW1), run through the host's scene on simulated time.
using System.Linq;
using Aptitude;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class STWTests : SceneTest
    {
        /// <summary>
        /// Path of the spawned game's root object; Txt and Tap prefix it to their relative paths.
        /// </summary>
        const string Game = "Main Camera/gameContainer/GameSTW(Clone)";
        /// <summary>
        /// Set only by Enter, so a test that reads it must call Enter first.
        /// </summary>
        GameSTW game;

        // Logs bob in (balance 1000), clicks the lobby's STW1 button and waits for init's countdown.
        void Enter(int limit = 300, float bettingSeconds = 20)
        {
            // ResultSeconds stays 6 for every test, while limit caps a single seat's stake and
            // bettingSeconds sets the countdown.
            Start(new ServerSettings { BettingSeconds = bettingSeconds, ResultSeconds = 6, SingleBetLimit = limit });
            // The ready check waits until the status reads PLACE_YOUR_CHIPS, so betting is open
            // when Enter returns.
            game = EnterRoom<GameSTW>("bob", "bob123", "STW1", g => g.statusMsgTxt.text == Constants_STW.PLACE_YOUR_CHIPS);
        }

        static string Txt(string path) => TextOf(Game + "/" + path);

        static void Tap(string path) => Click(Game + "/" + path);

        // Selects the chip at index, then clicks each seat's button.
        void Bet(int chip, params int[] seats)
        {
            // The chip stays selected after this click, so each seat click that follows places the
            // same value.
            Tap("betChipsController/betChips" + chip);
            foreach (int seat in seats)
            {
                Tap("singleBtnContainer/" + seat);
            }
        }

        /// <summary>
        /// Returns "" while the alert is hidden, so a stale message from an earlier popup is never
        /// read.
        /// </summary>
        string Popup => UI.popupManager.alertPopup.gameObject.activeSelf ? UI.popupManager.alertPopup.messageText.text : "";

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            Enter();
            Assert.Equal("1000", Txt("balanceTxt"));
            Assert.Matches("^10SW0[0-9]$", Txt("roomIDTxt"));
            // The countdown starts at 20 s and entering takes some seconds, so the timer reads
            // between 00:15 and 00:19.
            Assert.Matches("^00:1[5-9]$", Txt("timerTxt"));
            string[] card = Enumerable.Range(0, 10).Select(i => Txt("scoreCard/gamehistoryObjs" + i + "/child0")).ToArray();
            Assert.All(card, s => Assert.Matches("^[0-9]$", s));
            string timer = Txt("timerTxt");
            EngineDriver.RunSeconds(2);
            Assert.NotEqual(timer, Txt("timerTxt"));

            // A reconnect's countdown replaces the running one, so the time still goes down 1 a second.
            var history = Enumerable.Range(0, 10).Select(i => new GameUtil.SpinHistory(i.ToString(), 1)).ToList();
            // The current gameTime is passed back in, so the reconnect restarts the countdown at
            // the value it already had. Over 2 s the time must fall by 1 to 2, which holds only if
            // one countdown runs.
            game.UpdateReconnectResponse(1000, 0, "101", (int)game.gameTime, "", 300, 0, 0, false, 1, history, true);
            float before = game.gameTime;
            EngineDriver.RunSeconds(2);
            Assert.InRange(before - game.gameTime, 1, 2);
            NoErrors();
        }

        /// <summary>
        /// Reads the stake label under the seat button, which is "" while the seat holds no stake.
        /// </summary>
        string Seat(int seat) => Find(Game + "/singleBtnContainer/" + seat).transform.GetChild(1).GetChild(0).GetComponent<Text>().text;

        [Fact]
        public void BetsOnSeatsEvenAndOddWithLimitAndPointsErrors()
        {
            Enter(limit: 300);
            // Chip 1 places 50 on seats 3 and 7, then chip 0 adds 10 to seat 3: 3 holds 60 and 7
            // holds 50, and the balance is 1000 - 110 = 890.
            Bet(1, 3, 7);
            Bet(0, 3);
            Assert.Equal(new[] { "60", "50" }, new[] { Seat(3), Seat(7) });
            Assert.Equal("890", Txt("balanceTxt"));
            // With chip 0 still selected, even and odd each put 10 on five seats: seats 3 and 7
            // rise by 10, 100 leaves the balance (890 → 790), and in play is 110 + 100 = 210.
            Tap("evenBtn");
            Tap("oddBtn");
            Assert.Equal(new[] { "10", "10", "70", "10", "60" }, new[] { Seat(0), Seat(1), Seat(3), Seat(8), Seat(7) });
            Assert.Equal("790", Txt("balanceTxt"));
            Assert.Equal("210", Txt("inplayTxt"));

            // Seat 3's 70 plus chip 3 would pass the limit of 300, so the stake is refused.
            Bet(3, 3);
            Assert.Equal(Constants_STW.MAX_LIMIT_REACHED, Txt("statusMsgTxt"));
            Tap("evenBtn");
            // A refused even button shows its error in the popup, while the refused seat clicks
            // here show theirs in the status text.
            Assert.Equal(Constants_STW.NOT_ENOUGH_POINTS, Popup);
            Bet(4, 5);
            Assert.Equal(Constants_STW.NOT_ENOUGH_POINTS, Txt("statusMsgTxt"));
            // None of the three refused actions changed a seat, the balance or the amount in play.
            Assert.Equal(new[] { "70", "10", "790", "210" }, new[] { Seat(3), Seat(5), Txt("balanceTxt"), Txt("inplayTxt") });
            NoErrors();
        }

        [Fact]
        public void ClearDoubleRemoveAndRepeatThePreviousRound()
        {
            // A 10 s betting time lets the waits below pass through a whole round sooner.
            Enter(limit: 300, bettingSeconds: 10);
            Bet(1, 2, 5);
            Tap("doubleBtn");
            // Double doubles each seat's stake: 50 → 100 on both seats, and 1000 - 200 = 800.
            Assert.Equal(new[] { "100", "100", "800" }, new[] { Seat(2), Seat(5), Txt("balanceTxt") });
            Tap("doubleBtn");
            Tap("doubleBtn");
            // The third double would take each seat to 400, past 300; nothing is doubled, so both
            // seats stay at 200.
            Assert.Equal(Constants_STW.MAX_LIMIT_REACHED, Txt("statusMsgTxt"));
            Assert.Equal(new[] { "200", "200", "600" }, new[] { Seat(2), Seat(5), Txt("balanceTxt") });
            Tap("removeBtn");
            Tap("singleBtnContainer/5");
            Tap("singleBtnContainer/5");
            // In remove mode each click takes back the last amount placed on seat 5: first the
            // second double's 100, then the first double's 50, leaving 50. The balance rises 600 →
            // 750, and in play is 200 + 50 = 250.
            Assert.Equal(new[] { "200", "50", "750", "250" }, new[] { Seat(2), Seat(5), Txt("balanceTxt"), Txt("inplayTxt") });
            Tap("clearBtn");
            // Clear gives back every stake: the seat labels are empty again, with 1000 in the
            // balance and 0 in play.
            Assert.Equal(new[] { "", "", "1000", "0" }, new[] { Seat(2), Seat(5), Txt("balanceTxt"), Txt("inplayTxt") });

            Bet(1, 4);
            Bet(2, 6);
            // Remove mode is switched on and left on until the round ends.
            Tap("removeBtn");
            // Waits through the end of betting and then the result, into the next round's betting.
            Until(() => Txt("statusMsgTxt") == Constants_STW.NO_MORE_PLAY);
            Until(() => Txt("statusMsgTxt") == Constants_STW.PLACE_YOUR_CHIPS);
            Assert.True(game.repeatBtn.interactable);
            string balance = Txt("balanceTxt");
            Tap("repeatBtn");
            Assert.Equal(new[] { "50", "100" }, new[] { Seat(4), Seat(6) });
            // Repeat places seat 4's 50 and seat 6's 100 again and takes the 150 from the balance.
            Assert.Equal(int.Parse(balance) - 150, int.Parse(Txt("balanceTxt")));
            // Remove mode ended with the round: a seat click places the chip.
            Tap("singleBtnContainer/4");
            // Chip 2 is still selected, so 100 is added to the repeated 50.
            Assert.Equal("150", Seat(4));
            NoErrors();
        }

        [Fact]
        public void StopBettingSendsTheBetsAndTheServerAcceptsThem()
        {
            Enter(limit: 300);
            Bet(1, 3);
            // Chip 2 places 100 twice on seat 8. The chip 3 click that follows would pass the
            // limit, so seat 8 stays at 200.
            Bet(2, 8, 8);
            Bet(3, 8);
            Until(() => Txt("statusMsgTxt") == Constants_STW.NO_MORE_PLAY);
            // The server's balance is 1000 - (50 + 200) = 750 once it has taken the sent bets.
            Until(() => server.Balance("bob") == 750);
            // Leaves half a second for the client to apply the server's reply before the labels
            // are read.
            EngineDriver.RunSeconds(0.5f);
            Assert.Equal(new[] { "750", "250", "50", "200" }, new[] { Txt("balanceTxt"), Txt("inplayTxt"), Seat(3), Seat(8) });
            Assert.Equal(750, GameController.Instance.playerBalance);
            NoErrors();
        }

        [Fact]
        public void ResultSpinsToTheServersNumberShowsTheWinAndTheNextRoundStarts()
        {
            Enter(limit: 300, bettingSeconds: 10);
            server.SetNextResult("STW1", "3");
            // Set after Enter, so the wheel spins with BONUS_2 in this round.
            game.wheelController.bonusType = WheelController_STW.BonusType.BONUS_2;
            Bet(1, 3);
            Bet(0, 4, 4);
            Bet(4, 9);
            // The stakes are 50 on seat 3 and 20 on seat 4, while seat 9's chip 4 is refused.
            // Result 3 pays 50 × 10 = 500.
            Until(() => Txt("statusMsgTxt") == Constants_STW.YOU_WIN);
            Assert.Equal("3", TextOf(Game + "/wheelController/resultTxt"));
            Assert.True(game.wheelController.resultTxt.gameObject.activeInHierarchy);
            Assert.Equal(108f, game.wheelController.outerWheel.transform.eulerAngles.z, 1);
            Assert.True(game.wheelController.highlight.highlightFrame.activeSelf);
            // Even with BONUS_2 set on the wheel, the bonus value image stays hidden at this win.
            Assert.False(game.wheelController.bonusValueImg.gameObject.activeSelf);
            // The newest result takes the score card's first box.
            Assert.Equal("3", Txt("scoreCard/gamehistoryObjs0/child0"));
            Assert.Equal(new[] { "500", "500", "500" }, new[] { Txt("winTxt"), Txt("winDialog/winTxt"), Txt("winDialog/winSingleTxt") });
            EngineDriver.RunSeconds(1.5f);
            // The win dialog stays up 1.5 s after the win is shown.
            Assert.True(game.winDialog.gameObject.activeSelf);
            Until(() => Txt("statusMsgTxt") == Constants_STW.PLACE_YOUR_CHIPS);
            // After the round the balance is 1000 - 70 + 500 = 1430, and the board is cleared.
            Assert.Equal(new[] { "1430", "0", "" }, new[] { Txt("balanceTxt"), Txt("inplayTxt"), Seat(3) });
            Assert.Equal(1430, server.Balance("bob"));
            // The new countdown of 10 s is read at 10 or, a moment later, 9.
            Assert.Matches("^00:(09|10)$", Txt("timerTxt"));

            // Bets sent, then the room left and entered again before the result: the win shows without the seat's stake.
            server.SetNextResult("STW1", "3");
            Bet(1, 3);
            // 1430 - 50 = 1380 shows the server took the bet before the room is left.
            Until(() => server.Balance("bob") == 1380);
            Click("Main Camera/header/closeButton");
            Until(() => UI.frontPanel.activeSelf && UI.lobbyPanel.gameObject.activeSelf);
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/STW1");
            // Re-entering during the result phase restores the win state from the server.
            Until(() => UI.lobbyState == LobbyState.IN_GAME && Txt("statusMsgTxt") == Constants_STW.YOU_WIN);
            Assert.True(Find(Game + "/wheelController/resultTxt").activeInHierarchy);
            Assert.True(Find(Game + "/winDialog").activeSelf);
            NoErrors();
        }

        [Fact]
        public void LagShortensTheCountdown()
        {
            Enter();
            server.Lag = 2000;
            float before = game.gameTime;
            EngineDriver.RunSeconds(11);
            // Over 11 simulated seconds the timer falls by 11 plus the correction for 2000 ms of
            // lag, so 12 to 13 in all.
            Assert.InRange(before - game.gameTime, 12, 13);
            NoErrors();
        }

        [Fact]
        public void AdjustAndTransferPointsShowTheBalance()
        {
            Enter();
            server.SendAdjustPoints("bob", 100);
            // The adjustment takes 100 from 1000; the transfer then adds 250, giving 1150.
            Until(() => Txt("balanceTxt") == "900");
            Assert.Equal("Rs.100 has been deducted from your balance.", Txt("statusMsgTxt"));
            server.SendTransferPoints("bob", 250);
            Until(() => Txt("balanceTxt") == "1150");
            Assert.Equal("Rs.250 has been added to your balance.", Txt("statusMsgTxt"));

            // Past the countdown the stakes are with the server and can't be cleared: a deduction over the free balance is not taken.
            Tap("betChipsController/betChips2");
            Tap("evenBtn");
            // Chip 2 puts 100 on all ten seats, so 1000 is in play and 150 is free.
            Tap("oddBtn");
            Until(() => Txt("statusMsgTxt") == Constants_STW.NO_MORE_PLAY);
            Until(() => server.Balance("bob") == 150);
            server.SendAdjustPoints("bob", 500);
            Until(() => Txt("statusMsgTxt") == "Rs.500 has been deducted from your balance.");
            // The deduction of 500 is announced, but the free 150 and the 1000 in play are left as
            // they were.
            Assert.Equal(new[] { "150", "1000" }, new[] { Txt("balanceTxt"), Txt("inplayTxt") });
            NoErrors();
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForPickedDates()
        {
            Enter(limit: 300, bettingSeconds: 10);
            server.SetNextResult("STW1", "3");
            // 50 goes on seats 3 and 6, so 100 is played; result 3 pays 500, and the end points
            // total is 100 - 500 = -400.
            Bet(1, 3, 6);
            Until(() => Txt("statusMsgTxt") == Constants_STW.NO_MORE_PLAY);
            Until(() => Txt("statusMsgTxt") == Constants_STW.PLACE_YOUR_CHIPS);
            Tap("infoBtn");
            Until(() => !game.infoPanel.historyloadingpanel.activeSelf);
            string items = Game + "/infoPanel/gameHistoryCont/child0/child0";
            Assert.Equal(1, Find(items).transform.childCount);
            HistoryItem_STW history = Find(items).transform.GetChild(0).GetComponent<HistoryItem_STW>();
            Assert.Equal(new[] { "1", "100", "500" }, new[] { history.sNoTxt.text, history.playTxt.text, history.winTxt.text });
            Assert.Matches("^10STW0[0-9]$", history.gameIDTxt.text);
            Assert.Equal(new[] { "100", "500", "-400" }, new[] { Txt("infoPanel/playTotalT"), Txt("infoPanel/wonTotalT"), Txt("infoPanel/endPTotalT") });

            Tap("infoPanel/reportBtn");
            Until(() => !game.infoPanel.reportloadingpanel.activeSelf);
            Transform reports = Find(Game + "/infoPanel/reportCont/child0/child0").transform;
            // The player's row is the last child of the report list.
            ReportObj_STW report = reports.GetChild(reports.childCount - 1).GetComponent<ReportObj_STW>();
            Assert.Equal(new[] { "bob", "100.00", "500.00" }, new[] { report.nameTxt.text, report.betTxt.text, report.wonTxt.text });

            PickDay(game.infoPanel.reportCalender0, -1, 1);
            // The range runs from the 1st to the 2nd of last month, which holds no rounds, so the
            // single row shows 0.00.
            PickDay(game.infoPanel.reportCalender1, -1, 2);
            Tap("infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable);
            // A short run after the button comes back lets the rows be rebuilt before they are
            // read.
            EngineDriver.RunSeconds(0.1f);
            Assert.Equal(1, reports.childCount);
            report = reports.GetChild(0).GetComponent<ReportObj_STW>();
            Assert.Equal(new[] { "0.00", "0.00" }, new[] { report.betTxt.text, report.wonTxt.text });

            // The calendar still shows last month from the previous pick, so one month forward
            // lands on the current month; the date label has no zero padding.
            PickDay(game.infoPanel.reportCalender0, 1, 1);
            Assert.Equal("1/" + System.DateTime.Now.Month + "/" + System.DateTime.Now.Year, game.infoPanel.reportCalender0._currentDate.text);
            // From the 1st of this month to today takes in the round played, so its stake and win
            // appear.
            PickDay(game.infoPanel.reportCalender1, 1, System.DateTime.Now.Day);
            Tap("infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable);
            EngineDriver.RunSeconds(0.1f);
            report = reports.GetChild(0).GetComponent<ReportObj_STW>();
            Assert.Equal(new[] { "100.00", "500.00" }, new[] { report.betTxt.text, report.wonTxt.text });

            // A failed report request hides the loading panel and gives the view button back.
            ClickWithRequestsFailing(Game + "/infoPanel/reportBtn", Game + "/infoPanel/reportViewBtn");
            Assert.False(game.infoPanel.reportloadingpanel.activeSelf);
            Assert.True(game.infoPanel.reportViewBtn.interactable);
            NoErrors();
        }
    }
}
