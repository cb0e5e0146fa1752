// SC's jobs (room SC1), run through the host's scene on simulated time.
using System.Linq;
using Aptitude;
using GameServer;
using GameUtil;
using SC1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts the server with short round timings through Enter; the helpers read balance
    /// and in-play amounts back from the game's text fields and the bets from seatBetDict.
    /// </summary>
    public class SCTests : SceneTest
    {
        /// <summary>
        /// The trailing slash lets a seat or button name be appended to form a full scene path.
        /// </summary>
        const string Game = "Main Camera/gameContainer/GameSC(Clone)/";
        /// <summary>
        /// Set by Enter; every helper reads it, so Enter must run first in each test.
        /// </summary>
        GameSC game;

        // Logs in, enters SC1 and waits until betting opens.
        void Enter(string user = "alice", int doubleLimit = 1000)
        {
            // Rounds get 20 s of betting, which stops 3 s before the end, and 4 s of result;
            // doubleLimit feeds DoubleBetLimit so a test can lower it, as the chip test does with
            // 100.
            Start(new ServerSettings { BettingSeconds = 20, StopBettingBefore = 3, ResultSeconds = 4, DoubleBetLimit = doubleLimit });
            // The password is the user name plus "123", and entry counts as done once
            // buttonBlocker is inactive, meaning betting is open.
            game = EnterRoom<GameSC>(user, user + "123", "SC1", g => !g.buttonBlocker.activeSelf);
        }

        /// <summary>
        /// The argument is the chip's position in the controller, not its value: Chip(0) stakes 10
        /// and Chip(1) stakes 20.
        /// </summary>
        void Chip(int index) => Click(Game + "betChipsController/betChips" + index);

        string Status => game.instructionPanel.msgTxt.text;

        /// <summary>
        /// int.Parse throws if the text is not a whole number, so a blank or formatted balance
        /// fails the test here.
        /// </summary>
        int Balance => int.Parse(game.balanceTxt.text);

        int InPlay => int.Parse(game.inplayTxt.text);

        /// <summary>
        /// Keys are sorted so the string does not depend on dictionary order; for example seats 00
        /// and 12 holding 10 each give "00:10,12:10".
        /// </summary>
        string Bets => string.Join(",", game.seatBetDict.OrderBy(p => p.Key).Select(p => p.Key + ":" + p.Value));

        // Waits for the server's result to be shown and the next round's betting to open.
        void NextRound()
        {
            // The blocker turns on for the result and off when the next betting opens; waiting for
            // both changes stops the helper from returning during the current open phase.
            Until(() => game.buttonBlocker.activeSelf);
            Until(() => !game.buttonBlocker.activeSelf);
        }

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            Enter();
            // alice starts with 5000 points.
            Assert.Equal("5000", game.balanceTxt.text);
            // The round ID is four digits starting with 10.
            Assert.Matches(@"^10\d\d$", game.roomIDTxt.text);
            Assert.Equal(Constants_SC.PLACE_YOUR_CHIPS, Status);
            Assert.Equal(10, game.scoreCard.gamehistoryObjs.Length);
            // Each of the ten history slots must show a value sprite and a suit sprite taken from
            // the first four of their arrays.
            foreach (Transform slot in game.scoreCard.gamehistoryObjs)
            {
                Assert.Contains(slot.GetChild(0).GetComponent<Image>().sprite, game.scoreCard.cardValueI.Take(4));
                Assert.Contains(slot.GetChild(1).GetComponent<Image>().sprite, game.scoreCard.cardSuiteI.Take(4));
            }
            int time = int.Parse(game.timerTxt.text);
            // The timer starts at most at the 20-second betting time; the lower bound allows for
            // time spent while entering.
            Assert.InRange(time, 15, 20);
            EngineDriver.RunSeconds(3);
            Assert.Equal(time - 3, int.Parse(game.timerTxt.text));

            // A reconnect restarts the countdown in place of the running one.
            UI.UpdateReconnectResponse("alice", Balance, 0, "1001", game.gameTime, "", 1000, 1000, 1000, false, 1,
                Enumerable.Repeat(new SpinHistory("21", 1), 10).ToList(), true);
            time = game.gameTime;
            EngineDriver.RunSeconds(2.5f);
            Assert.Equal(time - 2, game.gameTime);

            // A lag correction from 7 to 5 still closes betting at the next tick.
            Until(() => game.gameTime == 7);
            UI.UpdateGameTimer(2, true);
            EngineDriver.RunSeconds(1.2f);
            // The click comes after the tick that closes betting, so an empty seatBetDict shows no
            // bet was taken.
            Click(Game + "00");
            Assert.Empty(game.seatBetDict);
            NoErrors();
        }

        [Fact]
        public void InitialisedAgainTheGameBindsItsButtonsAndSeatsOnce()
        {
            Enter();
            // This repeats what happens on entering, initialising the game and asking for a spawn,
            // to check that nothing gets bound twice.
            game.InitGame(game.gameID);
            GameController.Instance.SendSpawnRequest();
            Until(() => !game.buttonBlocker.activeSelf);
            int time = game.gameTime;
            EngineDriver.RunSeconds(2.5f);
            // A fall of 2 over 2.5 s again shows there is a single countdown.
            Assert.Equal(time - 2, game.gameTime);

            Chip(0);
            Click(Game + "00");
            Click(Game + "doubleBtn");
            // One 10 chip on 00, doubled, must give 20; a button bound twice would have placed or
            // doubled more.
            Assert.Equal("00:20", Bets);
            // Ten distinct seats each time: no seat is drawn twice.
            for (int i = 0; i < 3; i++)
            {
                // Each press replaces the table with 10 seats of 10, so in play stays at 100
                // instead of adding up across presses.
                Click(Game + "randButton3");
                Assert.Equal((10, 100), (game.seatBetDict.Count, InPlay));
            }
            Click(Game + "clearBtn");
            // Clear refunds everything, bringing the balance back to 5000.
            Assert.Equal((5000, 0), (Balance, InPlay));
            NoErrors();
        }

        [Fact]
        public void ChipSeatRowColumnAndRandomBetsWithNotEnoughPointsAndLimitErrors()
        {
            Enter(doubleLimit: 100);
            Chip(1);
            // Chip position 1 holds the 20 chip.
            Assert.Equal(20, game.betChipsController.curSelectedChip);
            Click(Game + "00");
            Click(Game + "00");
            Click(Game + "21");
            Chip(0);
            Click(Game + "rowButton1");
            Click(Game + "columnButton3");
            // Worked: 00 gets 20+20=40 and 21 gets 20; with the 10 chip, row 1 adds 10 to 01, 11,
            // 21 and 31, and column 3 adds 10 to 30 to 33; 21 ends at 30 and 31 at 20, a total of
            // 140, leaving 5000-140=4860.
            Assert.Equal("00:40,01:10,11:10,21:30,30:10,31:20,32:10,33:10", Bets);
            Assert.Equal((4860, 140), (Balance, InPlay));

            // The random buttons replace the stakes with the chip on 4, 6, 8 and 10 seats.
            int[] seats = { 4, 6, 8, 10 };
            // randButton0 to randButton3 cover 4, 6, 8 and 10 seats; each press refunds the table,
            // so the balance is always 5000 minus 10 per seat.
            for (int i = 0; i < 4; i++)
            {
                Click(Game + "randButton" + i);
                Assert.Equal(seats[i], game.seatBetDict.Count(p => p.Value == 10));
                Assert.Equal((5000 - 10 * seats[i], 10 * seats[i]), (Balance, InPlay));
            }
            Assert.Equal(Constants_SC.PLACE_YOUR_CHIPS, Status);

            Chip(9);
            // The highest-position chip costs more than the 4900 left, so the seat is refused and
            // balance and in play do not change.
            Click(Game + "12");
            Assert.Equal(Constants_SC.NOT_ENOUGH_POINTS, Status);
            Assert.Equal((4900, 100), (Balance, InPlay));

            Chip(4);
            Click(Game + "randButton0");
            // With DoubleBetLimit at 100 the random bet hits the limit; the sum of balance and in
            // play is still 5000, so no points were lost or created.
            Assert.Equal(Constants_SC.MAX_LIMIT_REACHED, Status);
            Assert.Equal(5000, Balance + InPlay);
            NoErrors();
        }

        [Fact]
        public void ClearDoubleRepeatAndRemove()
        {
            Enter();
            Chip(0);
            Click(Game + "00");
            Click(Game + "00");
            Click(Game + "12");
            Click(Game + "rowButton2");
            // Worked: 00 got 10 twice and row 2 put 10 on 02, 12, 22 and 32; the right-click on 00
            // takes one chip back, and the right-click on row 2 takes the row's chips back,
            // leaving 00 and 12 at 10 each and 20 in play.
            Click(Game + "00", right: true);
            Click(Game + "rowButton2", right: true);
            Assert.Equal("00:10,12:10", Bets);
            Assert.Equal((4980, 20), (Balance, InPlay));

            Click(Game + "doubleBtn");
            Assert.Equal("00:20,12:20", Bets);
            Assert.Equal((4960, 40), (Balance, InPlay));

            Click(Game + "clearBtn");
            Assert.Empty(game.seatBetDict);
            Assert.Equal((5000, 0), (Balance, InPlay));
            // With nothing on the table the clear button is disabled.
            Assert.False(game.clearBtn.interactable);

            // Two clicks put 20 on 31 for this round, which repeat must place again in the next.
            Click(Game + "31");
            Click(Game + "31");
            NextRound();
            Assert.True(game.repeatBtn.interactable);
            Click(Game + "repeatBtn");
            Assert.Equal("31:20", Bets);
            // Repeat places 31:20 again and charges it a second time.
            Assert.Equal((4960, 20), (Balance, InPlay));
            NoErrors();
        }

        [Fact]
        public void StopBettingSendsTheBetsAndTheServerAcceptsThem()
        {
            Enter("carol");
            Chip(1);
            Click(Game + "03");
            Chip(0);
            Click(Game + "columnButton2");
            // carol starts with 200: 20 on 03 plus 10 on each of the four column 2 seats makes 60
            // in play and leaves 140.
            Assert.Equal((140, 60), (Balance, InPlay));
            // When the server accepts the bets its balance must equal the client's, and the client
            // must not charge the stake twice.
            Until(() => Status == Constants_SC.BET_ACCEPTED);
            Assert.Equal(140, server.Balance("carol"));
            Assert.Equal((140, 60), (Balance, InPlay));
            NoErrors();
        }

        [Fact]
        public void ResultSpinsToTheServersResultShowsTheWinAndStartsTheNextRound()
        {
            Enter();
            server.SetNextResult("SC1", "21");
            Chip(3);
            Click(Game + "21");
            Chip(0);
            Click(Game + "00");
            Until(() => game.winDialog.gameObject.activeSelf);
            // The win shown is 1600; worked with the final balance, 5000 - 110 staked + 1600 =
            // 6490, so chip 3 put 100 on 21 beside the 10 on 00.
            Assert.Equal("1600", game.winDialog.winTxt.text);
            Assert.Equal("1600", game.winTxt.text);
            Assert.Equal(Constants_SC.YOU_WIN, Status);
            WheelController_SC wheel = game.wheelController;
            // Result 21 appears as the value sprite at index 2 and the suit sprite at index 1,
            // both on the wheel and in the newest score card slot 0.
            Assert.Same(wheel.cardValueI[2], wheel.resultObj.GetChild(0).GetComponent<Image>().sprite);
            Assert.Same(wheel.cardSuiteI[1], wheel.resultObj.GetChild(1).GetComponent<Image>().sprite);
            Transform last = game.scoreCard.gamehistoryObjs[0];
            Assert.Same(game.scoreCard.cardValueI[2], last.GetChild(0).GetComponent<Image>().sprite);
            Assert.Same(game.scoreCard.cardSuiteI[1], last.GetChild(1).GetComponent<Image>().sprite);

            // When betting reopens, the bets are cleared and the client's balance matches the
            // server's.
            Until(() => !game.buttonBlocker.activeSelf);
            Assert.Empty(game.seatBetDict);
            Assert.Equal((6490, 0), (Balance, InPlay));
            Assert.InRange(int.Parse(game.timerTxt.text), 14, 20);
            Assert.Equal(6490, server.Balance("alice"));
            NoErrors();
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForTwoCalendarDates()
        {
            Enter();
            server.SetNextResult("SC1", "33");
            Chip(2);
            Click(Game + "33");
            Click(Game + "10");
            // 50 on 33 and on 10 makes 100 played; result 33 brings the 800 shown in the history.
            NextRound();

            Click(Game + "infoBtn");
            InfoPanel_SC info = game.infoPanel;
            Until(() => !info.historyloadingpanel.activeSelf);
            HistoryItem_SC row = info.gameHistoryCont.transform.GetChild(0).GetChild(0).gameObject.GetComponentInChildren<HistoryItem_SC>();
            Assert.Equal(("100", "800", "WIN"), (row.playTxt.text, row.winTxt.text, row.resultTxt.text));
            Assert.Equal("100", info.playTotalT.text);
            // Each history row is the prefab's height plus 10.
            Assert.Equal(info.historyPrefab.GetComponent<RectTransform>().sizeDelta.y + 10,
                info.gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.y);

            // Failed requests hide the loading overlays and give the view button back.
            ClickWithRequestsFailing(Game + "infoPanel/historyBtn", Game + "infoPanel/reportBtn", Game + "infoPanel/reportViewBtn");
            Assert.False(info.historyloadingpanel.activeSelf || info.reportloadingpanel.activeSelf);
            Assert.True(info.reportViewBtn.interactable);

            Click(Game + "infoPanel/reportBtn");
            EngineDriver.RunSeconds(0.5f);
            // From the first of this month to today, each picked on its calendar's date items.
            CalendarController from = info.reportCalender0, to = info.reportCalender1;
            // PickDay takes a month offset then a day: offset 0 stays on this month.
            PickDay(from, 0, 1);
            PickDay(to, 0, System.DateTime.Now.Day);
            Click(Game + "infoPanel/reportViewBtn");
            Until(() => info.reportViewBtn.interactable);
            // The from-date text is day/month/year with no leading zeros, and the first of the
            // month gives a leading "1/".
            Assert.Equal(System.DateTime.Now.ToString("1/M/yyyy"), from._currentDate.text);
            // The last report item under the list is read, and amounts show two decimals.
            ReportItem_SC report = info.reportCont.transform.GetChild(0).GetChild(0).gameObject.GetComponentsInChildren<ReportItem_SC>().Last();
            Assert.Equal(("100.00", "800.00"), (report.betTxt.text, report.wonTxt.text));
            NoErrors();
        }

        [Fact]
        public void ARowBetIsCheckedAndChargedOnItsFourSeats()
        {
            Enter("carol");
            Chip(2);
            // carol's 200 becomes 150 after 50 on 00.
            Click(Game + "00");
            // A row needs four seats of 50, which is 200 against the 150 left, so the whole row is
            // refused and nothing is placed.
            Click(Game + "rowButton1");
            Assert.Equal(Constants_SC.NOT_ENOUGH_POINTS, Status);
            Assert.Equal((150, 50), (Balance, InPlay));
            Chip(1);
            Click(Game + "rowButton1");
            // At 20 a seat the row costs 80, leaving 70 and making 130 in play.
            Assert.Equal((70, 130), (Balance, InPlay));
        }

        [Fact]
        public void ARowCountsAsWholeOnlyWhileAllFourSeatsHoldItsChips()
        {
            Enter();
            Chip(0);
            Click(Game + "rowButton0");
            Click(Game + "columnButton3");
            // Row 0 covers 00, 10, 20 and 30, and seat 30 is also in column 3, so it held 20;
            // while all four seats hold the row's chips, the row's total is 10.
            Assert.Equal(10, game.rowButton[0].GetTotalWinAmt());
            Click(Game + "columnButton3", right: true);
            Click(Game + "columnButton3", right: true);
            Assert.Equal("00:10,10:10,20:10", Bets);
            // Two column undos take both chips off 30, so row 0 is no longer whole and its total
            // drops to 0 though 00, 10 and 20 still hold 10.
            Assert.Equal(0, game.rowButton[0].GetTotalWinAmt());

            // After a group undo, a seat's undo takes back its own chip and leaves the group's counts.
            Click(Game + "rowButton1");
            Click(Game + "rowButton1");
            Click(Game + "rowButton1", right: true);
            Click(Game + "11");
            Click(Game + "11", right: true);
            Assert.Equal("00:10,01:10,10:10,11:10,20:10,21:10,31:10", Bets);
            // Worked: two row 1 presses put 20 on 01, 11, 21 and 31, and the row undo brings them
            // to 10; 11 then goes to 20 and back to 10, and row 1 still totals 10.
            Assert.Equal(10, game.rowButton[1].GetTotalWinAmt());
        }

        [Fact]
        public void ARandomBetIsPartialOnlyWhenSomeSeatsDoNotFit()
        {
            Enter("carol");
            Chip(1);
            // randButton1 puts 20 on six seats, so 120 goes into play; every seat fits, so no
            // error is shown.
            Click(Game + "randButton1");
            Assert.Equal((80, 120), (Balance, InPlay));
            Assert.Equal(Constants_SC.PLACE_YOUR_CHIPS, Status);

            Chip(2);
            // The 120 is refunded, so 200 is available; at 50 a seat only four of the ten fit, so
            // 200 goes into play with the shortfall shown.
            Click(Game + "randButton3");
            Assert.Equal(4, game.seatBetDict.Count);
            Assert.Equal((0, 200), (Balance, InPlay));
            Assert.Equal(Constants_SC.NOT_ENOUGH_POINTS, Status);
        }
    }
}
