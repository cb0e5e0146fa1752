// AB1 (GameSELNENOR): its jobs, run through the host's scene on simulated time.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test enters AB1 through Enter and bets by chip value and seat name; Game is looked up
    /// on each access, and balances and stakes are read from text fields.
    /// </summary>
    public class SELNENORTests : SceneTest
    {
        /// <summary>
        /// There is no trailing slash; each path built from G adds its own "/".
        /// </summary>
        const string G = "Main Camera/gameContainer/GameSELNENOR(Clone)";

        static GameSELNENOR Game => Find(G).GetComponent<GameSELNENOR>();
        static string Status => Game.statusMsgTxt.text;
        static string Balance => Game.balanceTxt.text;
        static string InPlay => Game.inplayTxt.text;
        /// <summary>
        /// A seat's stake is the text of its child1, which is empty when the seat has no stake.
        /// </summary>
        static string Seat(string seat) => TextOf(SeatPath(seat) + "/child1");

        /// <summary>
        /// A first letter A routes to the andar container, B to the bahar container, and any other
        /// name, such as a two-digit number, to the double container; for example "A7" gives
        /// G/andarBetContainer/A7 and "47" gives G/doubleBetContainer/47.
        /// </summary>
        static string SeatPath(string seat) =>
            G + (seat[0] == 'A' ? "/andarBetContainer/" : seat[0] == 'B' ? "/baharBetContainer/" : "/doubleBetContainer/") + seat;

        // Logs alice in and enters AB1.
        void Enter(float bettingSeconds = 20, int singleBetLimit = 1000)
        {
            Start(new ServerSettings { BettingSeconds = bettingSeconds, ResultSeconds = 3, SingleBetLimit = singleBetLimit });
            // Entry counts as done once the status asks for chips, meaning betting is open.
            EnterRoom<GameSELNENOR>("alice", "alice123", "AB1", g => g.statusMsgTxt.text == Constants_SELNENOR.PLACE_YOUR_CHIPS);
        }

        /// <summary>
        /// Selects a chip by value, turning it into its position among betChips for the button
        /// path.
        /// </summary>
        void Chip(int value) => Click(G + "/betChipsController/betChips" + Array.FindIndex(Game.betChipsController.betChips, c => c.chipValue == value));

        void Bet(params string[] seats)
        {
            // Seats are clicked in order, and a repeated name stakes that seat again.
            foreach (string seat in seats)
            {
                Click(SeatPath(seat));
            }
        }

        [Fact]
        public void EnterShowsBalanceRoomIdScoreCardAndCountdown()
        {
            Enter();
            Assert.Equal("5000", Balance);
            Assert.Equal("0", InPlay);
            // The first round's ID is a fixed value set by the server fixture.
            Assert.Equal("10AB04", Game.roomIDTxt.text);
            foreach (Transform result in Game.scoreCard.gamehistoryObjs)
            {
                string number = result.GetChild(2).GetComponent<Text>().text;
                // Each history slot's child2 holds a two-digit number made of child0's text
                // followed by child1's.
                Assert.Equal(2, number.Length);
                Assert.Equal(number, result.GetChild(0).GetComponent<Text>().text + result.GetChild(1).GetComponent<Text>().text);
            }
            int timer = int.Parse(Game.timerTxt.text);
            Assert.InRange(timer, 17, 20);
            EngineDriver.RunSeconds(3);
            // The timer is shown with two digits.
            Assert.Equal((timer - 3).ToString("00"), Game.timerTxt.text);

            // A reconnect's countdown replaces the running one.
            timer = int.Parse(Game.timerTxt.text);
            Game.UpdateReconnectResponse(5000, 0, "1004", timer, "", 1000, 1000, 1000, false, 1, Enumerable.Repeat(new GameUtil.SpinHistory("47", 1), 10).ToList(), true);
            EngineDriver.RunSeconds(2);
            Assert.Equal((timer - 2).ToString("00"), Game.timerTxt.text);
            NoErrors();
        }

        [Fact]
        public void BetsOnSeatsGroupsAndRandomWithTheirErrors()
        {
            Enter();
            Chip(50);
            Bet("47", "47", "A7", "B4");
            // Worked: 47 clicked twice at 50 holds 100, and A7 and B4 hold 50 each, which makes
            // 200 in play and leaves 4800.
            Assert.Equal("100", Seat("47"));
            Assert.Equal("50", Seat("A7"));
            Assert.Equal("4800", Balance);
            Assert.Equal("200", InPlay);

            Click(G + "/R4");
            Click(G + "/C7");
            Assert.Equal("200", Seat("47"));
            Assert.Equal("50", Seat("40"));
            Assert.Equal("50", Seat("97"));
            // R4 and C7 each put 50 on ten seats; 47 lies in both and reaches 200, and the 1000
            // spent brings the balance to 3800.
            Assert.Equal("3800", Balance);

            // A random bet replaces the stakes on the double section with chips on as many random seats.
            Click(G + "/doubleRandomButton0");
            // Only keys made of digits are double-section seats; the A7 and B4 stakes remain, so
            // in play is 5 × 50 + 50 + 50 = 350.
            Assert.Equal(5, Game.seatBetDict.Count(b => b.Key.All(char.IsDigit)));
            Assert.Equal("50", Seat("A7"));
            Assert.Equal("4650", Balance);
            Assert.Equal("350", InPlay);
            Assert.Equal(Constants_SELNENOR.PLACE_YOUR_CHIPS, Status);

            Chip(1000);
            Bet("A7");
            // A7 already holds 50, so another 1000 would exceed the 1000 single limit; the later
            // 5000 chip is more than the 4650 balance, and neither bet changes anything.
            Assert.Equal(Constants_SELNENOR.MAX_LIMIT_REACHED, Status);
            Chip(5000);
            Bet("00");
            Assert.Equal(Constants_SELNENOR.NOT_ENOUGH_POINTS, Status);
            Assert.Equal("50", Seat("A7"));
            Assert.Equal("4650", Balance);
            NoErrors();
        }

        [Fact]
        public void SeatsMeetTheirSectionsLimitWithTheAmountTheyWillHold()
        {
            Enter(singleBetLimit: 500);
            Chip(500);
            Bet("A7", "47", "47");
            // The two 500 chips on 47 make 1000 there, since the 500 single limit does not apply
            // to the double section.
            Assert.Equal("1000", Seat("47"));
            Bet("A7");
            Assert.Equal(Constants_SELNENOR.MAX_LIMIT_REACHED, Status);
            Click(G + "/doubleBtn");
            Assert.Equal("500", Seat("A7"));
            // Doubling would take A7 to 1000 and 47 to 2000; A7 stays at 500 and the balance stays
            // at 3500 = 5000 - 1500, so nothing was charged.
            Assert.Equal("3500", Balance);

            // A fixed amount on a seat replaces its stake, so only the new amount meets the limit.
            Game.SendBetRequest("47", 800, Find(SeatPath("47")).GetComponent<Button_SELNENOR>().OnError);
            Assert.Equal("800", Seat("47"));
            Assert.Equal("3700", Balance);
            NoErrors();
        }

        [Fact]
        public void InitGameAgainKeepsOneHandlerPerButtonOneSlotPerSeatAndOneCountdown()
        {
            Enter(30);
            // As UIManager does on entering: init the game, then ask the server for its state.
            Game.InitGame(Game.gameID);
            Aptitude.GameController.Instance.SendSpawnRequest();
            EngineDriver.RunSeconds(0.5f);
            int timer = int.Parse(Game.timerTxt.text);
            EngineDriver.RunSeconds(2);
            // A fall of exactly 2 over 2 s shows one countdown is running.
            Assert.Equal((timer - 2).ToString("00"), Game.timerTxt.text);

            Chip(50);
            Bet("47");
            Click(G + "/doubleBtn");
            // 50 doubled once makes 100, and a balance of 4900 shows one charge per action.
            Assert.Equal("100", Seat("47"));
            Assert.Equal("4900", Balance);
            Click(G + "/removeBtn");
            // Checks the clip the remove button played last, which is the shared button sound.
            Assert.Same(Game.audioManager.buttonClip, Game.audioManager.effectsAudioSource.lastOneShot);

            // A random bet on as many seats as the section has covers each seat once.
            Game.doubleRandomButton[1].GetComponent<RandomButton_SELNENOR>().totalButtons = 100;
            Chip(10);
            Click(G + "/doubleRandomButton1");
            Assert.Equal(100, Game.seatBetDict.Count);
            Assert.Equal("4000", Balance);
            NoErrors();
        }

        [Fact]
        public void RandomBetReportsNotEnoughPointsOnlyWhenSeatsWereLeftOut()
        {
            Enter();
            Chip(500);
            Click(G + "/doubleRandomButton1");
            // Ten seats at 500 use exactly the 5000 balance; everything fits, so no error is
            // shown.
            Assert.Equal(10, Game.seatBetDict.Count);
            Assert.Equal("0", Balance);
            Assert.Equal(Constants_SELNENOR.PLACE_YOUR_CHIPS, Status);

            // Ten seats at 1000 against the 5000 refunded: five fit.
            Chip(1000);
            Click(G + "/doubleRandomButton1");
            // Worked: 5000 / 1000 gives five seats, so five of the ten are left out.
            Assert.Equal(5, Game.seatBetDict.Count);
            Assert.Equal("5000", InPlay);
            Assert.Equal(Constants_SELNENOR.NOT_ENOUGH_POINTS, Status);
            NoErrors();
        }

        [Fact]
        public void ClearDoubleRemoveAndRepeat()
        {
            Enter(10);
            Chip(50);
            Bet("47", "A7");
            Click(G + "/doubleBtn");
            Assert.Equal("100", Seat("47"));
            // Both seats doubled from 50 to 100, leaving 5000 - 200 = 4800.
            Assert.Equal("100", Seat("A7"));
            Assert.Equal("4800", Balance);

            Click(G + "/removeBtn");
            Bet("47");
            // In remove mode a seat click takes back one 50 chip, so 47 drops to 50, 150 is in
            // play and 4850 is left.
            Assert.Equal("50", Seat("47"));
            Assert.Equal("4850", Balance);
            Assert.Equal("150", InPlay);

            // The next round: repeat places this round's bets again.
            server.SetNextResult("AB1", "12");
            Until(() => Status == Constants_SELNENOR.NO_MORE_PLAY);
            Until(() => Status == Constants_SELNENOR.PLACE_YOUR_CHIPS);
            Assert.Equal("4850", Balance);
            Assert.Equal("", Seat("47"));
            Click(G + "/repeatBtn");
            Assert.Equal("50", Seat("47"));
            Assert.Equal("100", Seat("A7"));
            // Repeat places 47:50 and A7:100 again and charges 150, leaving 4700.
            Assert.Equal("4700", Balance);
            // Remove mode ended with the round: a seat click places the chip.
            Bet("47");
            Assert.Equal("100", Seat("47"));

            Click(G + "/clearBtn");
            Assert.Equal("", Seat("47"));
            Assert.Equal("", Seat("A7"));
            // Clear refunds the 150 on the table, bringing the balance back to 4850.
            Assert.Equal("4850", Balance);
            Assert.Equal("0", InPlay);
            NoErrors();
        }

        [Fact]
        public void StopBettingSendsTheBetsAndTheReplyIsAccepted()
        {
            Enter(10);
            Chip(100);
            Bet("12", "A3", "B9");
            Chip(5000);
            // The 5000 chip is more than the 4700 left after three 100 bets, so 13 gets nothing.
            Bet("13");
            Until(() => Status == Constants_SELNENOR.NO_MORE_PLAY);
            EngineDriver.RunSeconds(0.5f);
            // Half a second after stop betting, the server has charged exactly the 300 that was
            // accepted.
            Assert.Equal(4700, server.Balance("alice"));
            Assert.Equal("4700", Balance);
            Assert.Equal("300", InPlay);
            // Betting is closed: a click places nothing.
            Chip(100);
            Bet("14");
            Assert.Equal("", Seat("14"));
            NoErrors();
        }

        [Fact]
        public void ResultSpinsToTheServersResultShowsTheWinAndTheNextRoundStarts()
        {
            Enter(10);
            Chip(50);
            Bet("47", "A7", "B4", "12");
            server.SetNextResult("AB1", "47");
            Until(() => Status == Constants_SELNENOR.YOU_WIN);
            // Result 47 lights 4 on the outer ring and 7 on the inner ring.
            Assert.Equal("4", TextOf(G + "/wheelController/highlight/outerHightlight/child0"));
            Assert.Equal("7", TextOf(G + "/wheelController/highlight/innerHightlight/child0"));
            // Worked: 50 on 47 wins 5000, and A7 and B4 win 500 each, which gives the 6000 total;
            // the 5000 double-section win is shown on its own.
            Assert.Equal("5000", TextOf(SeatPath("47") + "/child2"));
            Assert.Equal("500", TextOf(SeatPath("A7") + "/child2"));
            Assert.Equal("500", TextOf(SeatPath("B4") + "/child2"));
            Assert.True(Game.winDialog.gameObject.activeSelf);
            Assert.Equal("6000", Game.winDialog.winTxt.text);
            Assert.Equal("5000", Game.winDialog.winDoubleTxt.text);
            Assert.Equal("6000", Game.winTxt.text);
            // The newest score card entry, at slot 0, shows 47.
            Assert.Equal("47", Game.scoreCard.gamehistoryObjs[0].GetChild(2).GetComponent<Text>().text);

            Until(() => Status == Constants_SELNENOR.PLACE_YOUR_CHIPS);
            // 5000 - 200 staked + 6000 won = 10800, on both the client and the server.
            Assert.Equal("10800", Balance);
            Assert.Equal(10800, server.Balance("alice"));
            Assert.Equal("0", InPlay);
            Assert.Equal("", Seat("47"));
            // A new round gets a new ID, and its timer starts near the 10-second betting time.
            Assert.NotEqual("10AB04", Game.roomIDTxt.text);
            Assert.InRange(int.Parse(Game.timerTxt.text), 8, 10);
            EngineDriver.RunSeconds(4);
            // The win dialog hides by itself within four seconds.
            Assert.False(Game.winDialog.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForTheDatesPicked()
        {
            Enter(10);
            string roundId = Game.roomIDTxt.text;
            Chip(100);
            Bet("47", "A1");
            server.SetNextResult("AB1", "47");
            // Waiting for both the new round ID and open betting makes sure the finished round has
            // been recorded before the history is read.
            Until(() => Status == Constants_SELNENOR.PLACE_YOUR_CHIPS && Game.roomIDTxt.text != roundId);

            Click(G + "/infoBtn");
            InfoPanel_SELNENOR info = Game.infoPanel;
            Until(() => !info.historyloadingpanel.activeSelf);
            HistoryItem_SELNENOR item = info.gameHistoryCont.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<HistoryItem_SELNENOR>();
            Assert.Equal(roundId, item.gameIDTxt.text);
            Assert.Equal("200", item.playTxt.text);
            // 100 on 47 wins 10000 and A1 loses, so 200 was played.
            Assert.Equal("10000", item.winTxt.text);
            Assert.Equal("200", info.playTotalT.text);

            Click(G + "/infoPanel/reportBtn");
            Until(() => !info.reportloadingpanel.activeSelf);
            Assert.Equal("200.00", ReportItem(info).betTxt.text);

            // From the first of last month to the end of last month: nothing played.
            PickDay(info.reportCalender0, -1, 1);
            // Offset -1 moves to last month, and DaysInMonth gives its last day, for example 29
            // when last month is a leap-year February.
            PickDay(info.reportCalender1, -1, DateTime.DaysInMonth(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month));
            Click(G + "/infoPanel/reportViewBtn");
            Until(() => info.reportViewBtn.interactable);
            Assert.Equal("0.00", ReportItem(info).betTxt.text);
            // From the first of last month to today (the second calendar back on today's month).
            PickDay(info.reportCalender1, 1, DateTime.Now.Day);
            Click(G + "/infoPanel/reportViewBtn");
            Until(() => info.reportViewBtn.interactable);
            Assert.Equal("200.00", ReportItem(info).betTxt.text);
            Assert.Equal("10000.00", ReportItem(info).wonTxt.text);

            // A failed request hides its loading panel and gives the view button back.
            ClickWithRequestsFailing(G + "/infoPanel/historyBtn", G + "/infoPanel/reportViewBtn");
            Assert.False(info.historyloadingpanel.activeSelf);
            Assert.True(info.reportViewBtn.interactable);
            Click(G + "/infoPanel/historyBtn");
            Until(() => !info.historyloadingpanel.activeSelf);
            Assert.Equal("200", info.playTotalT.text);
            NoErrors();
        }

        static ReportItem_SELNENOR ReportItem(InfoPanel_SELNENOR info)
        {
            // The report list sits two levels under reportCont, and its last child is the item
            // these tests read the totals from.
            Transform list = info.reportCont.transform.GetChild(0).GetChild(0);
            return list.GetChild(list.childCount - 1).GetComponent<ReportItem_SELNENOR>();
        }

        [Fact]
        public void LagCorrectsTheTimer()
        {
            Enter(30);
            // The 2000 ms delay is added to the server's replies.
            server.Lag = 2000;
            int before = int.Parse(Game.timerTxt.text);
            EngineDriver.RunSeconds(10);
            // After 10 simulated seconds the timer is 12 below its start: the ten seconds run plus
            // the 2 s of delay the client corrects for.
            Assert.Equal((before - 12).ToString("00"), Game.timerTxt.text);
            NoErrors();
        }

    }
}
