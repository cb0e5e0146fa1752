// JJ (room JJ1): each job run from the lobby through the host's scene on simulated time.
using System;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using AssetBundles;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays room JJ1 end to end through its UI for the test user. Each test enters with a chosen
    /// betting length and then clicks chips, seats, row and column groups and the action buttons by
    /// scene path. It checks the game's texts and seat bets against the server's balance. Seat bets
    /// come from game.seatBetDict, so a seat with no entry counts as 0. Tests move simulated time
    /// with EngineDriver.RunSeconds and Until, and one test swaps in its own scene builder to
    /// change the wheels before entering.
    /// </summary>
    public class JJTests : SceneTest
    {
        const string G = "Main Camera/gameContainer/GameJJ(Clone)/";
        /// <summary>
        /// Set by Enter; every helper below reads it, so each test must call Enter first.
        /// </summary>
        GameJJ game;

        // Logs alice in, enters JJ1 (its scene data changed by scene, where given) and waits for the countdown.
        void Enter(float bettingSeconds = 20, Action<GameJJ> scene = null)
        {
            // The betting length comes from the argument; stop betting 3 s before the end and 5 s
            // of result display are fixed.
            Start(new ServerSettings { BettingSeconds = bettingSeconds, StopBettingBefore = 3, ResultSeconds = 5 });
            if (scene != null)
            {
                // The replacement builder runs the normal scene setup and then the caller's
                // change, so only the given fields differ; it is registered before EnterRoom, so
                // the room loads with it.
                AssetBundleManager.Register("jj1", typeof(GameJJ), MainScene.Bundles["jj1"].lengths, root => { SceneData.JJ(root); scene(root.GetComponent<GameJJ>()); });
            }
            // Returns once the status asks for chips, so tests start inside an open betting
            // window.
            game = EnterRoom<GameJJ>("alice", "alice123", "JJ1", g => g.statusMsgTxt.text == Constants_JJ.PLACE_YOUR_CHIPS);
        }

        /// <summary>
        /// Finds the button by chip value; when no chip has that value, FindIndex gives −1 and the
        /// path ends in betChips-1.
        /// </summary>
        void Chip(int value) => Click(G + "betChipsController/betChips" + Array.FindIndex(game.betChipsController.betChips, c => c.chipValue == value));

        void Seat(string seat) => Click(G + "betBtnContainer/" + seat);

        string Status => game.statusMsgTxt.text;

        int Bet(string seat) => game.seatBetDict.TryGetValue(seat, out int chips) ? chips : 0;

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            Enter();
            Assert.Equal("5000", game.balanceTxt.text);
            Assert.Matches("^10JJ[0-9]{2}$", game.roomIDTxt.text);
            foreach (Transform entry in game.scoreCard.gamehistoryObjs)
            {
                // Each entry's value sprite must be one of the first 3 in cardValueI and its suit
                // one of the first 4 in cardSuiteI.
                Assert.InRange(Array.IndexOf(game.scoreCard.cardValueI, entry.GetChild(0).GetComponent<Image>().sprite), 0, 2);
                Assert.InRange(Array.IndexOf(game.scoreCard.cardSuiteI, entry.GetChild(1).GetComponent<Image>().sprite), 0, 3);
            }
            // The timer shows whole seconds, and 3 s of driving takes exactly 3 off it.
            int shown = int.Parse(game.timerTxt.text);
            EngineDriver.RunSeconds(3);
            Assert.Equal(shown - 3, int.Parse(game.timerTxt.text));

            // A reconnect while the countdown runs leaves one countdown.
            game.UpdateReconnectResponse(5000, 0, "1001", shown - 3, "", 1000, 1000, 1000, false, 1, Enumerable.Repeat(new GameUtil.SpinHistory("12", 1), 10).ToList(), true);
            // The reconnect restarts the countdown at shown − 3; 2.5 s later it must read shown −
            // 5, which only one running countdown gives.
            EngineDriver.RunSeconds(2.5f);
            Assert.Equal(shown - 5, int.Parse(game.timerTxt.text));
            NoErrors();
        }

        [Fact]
        public void BetsOnSeatsAndGroupsWithTheBalanceAndLimitErrors()
        {
            Enter();
            // 100 twice on 12, then 50 on column 2 (02, 12, 22) and on row 0 (00 to 03): 12 holds
            // 250, 02 gets 50 from each group, and 200 + 150 + 200 = 550 in play leaves 4450.
            Chip(100);
            Seat("12");
            Seat("12");
            Chip(50);
            Click(G + "columnButton2");
            Click(G + "rowButton0");
            Assert.Equal(250, Bet("12"));
            Assert.Equal(new[] { 100, 50, 50, 50, 50 }, new[] { "02", "22", "00", "01", "03" }.Select(Bet));
            Assert.Equal("50", game.columnButton[2].valueChipG.transform.GetChild(0).GetComponent<Text>().text);
            Assert.Equal("4450", game.balanceTxt.text);
            Assert.Equal("550", game.inplayTxt.text);

            // 2000 on each seat of row 1 adds up to more than 4450, so nothing is placed and the
            // balance is unchanged.
            Chip(2000);
            Click(G + "rowButton1");
            Assert.Equal(Constants_JJ.NOT_ENOUGH_POINTS, Status);
            Assert.Equal(0, Bet("10"));
            Assert.Equal("4450", game.balanceTxt.text);

            // The transfer raises the balance by 20000 to 24450 once 0.2 s have run.
            server.SendTransferPoints("alice", 20000);
            EngineDriver.RunSeconds(0.2f);
            // 10000 fits the balance but takes seat 12 past its limit, while 50000 is past the
            // balance itself; neither changes a bet.
            Chip(10000);
            Seat("12");
            Assert.Equal(Constants_JJ.MAX_LIMIT_REACHED, Status);
            Chip(50000);
            Seat("21");
            Assert.Equal(Constants_JJ.NOT_ENOUGH_POINTS, Status);
            Assert.Equal(250, Bet("12"));
            Assert.Equal(0, Bet("21"));
            Assert.Equal("24450", game.balanceTxt.text);
            NoErrors();
        }

        [Fact]
        public void StopBettingSendsTheBetsAndTheReplyIsAccepted()
        {
            Enter(10);
            // 100 on 12 and on 03 plus 50 on each of column 1's three seats make 350, which the
            // server takes when betting closes, leaving 4650.
            Chip(100);
            Seat("12");
            Seat("03");
            Chip(50);
            Click(G + "columnButton1");
            Until(() => Status == Constants_JJ.NO_MORE_PLAY, 12);
            // The server's balance changes first; the extra 0.5 s gives the client time to show it
            // before the texts are checked.
            Until(() => server.Balance("alice") == 4650, 2);
            EngineDriver.RunSeconds(0.5f);
            Assert.Equal("4650", game.balanceTxt.text);
            Assert.Equal("350", game.inplayTxt.text);
            Assert.Equal(350, game.seatBetDict.Values.Sum());
            // Once betting has closed, a seat click adds nothing.
            Seat("22");
            Assert.Equal("350", game.inplayTxt.text);
            NoErrors();
        }

        [Fact]
        public void TheWheelStopsOnTheResultTheWinShowsAndTheNextRoundStarts()
        {
            // Seven prizes a wheel, which do not divide 360.
            Enter(10, g => g.wheelController.outerWheel.prize = g.wheelController.innerWheel.prize = new List<int>(new int[7]));
            // With result 12, the 100 on 12 and the 50 from column 2 make 150 there, which pays
            // 1800, so 5000 − 250 + 1800 = 6550 by the next round.
            server.SetNextResult("JJ1", "12");
            Chip(100);
            Seat("12");
            Chip(50);
            Click(G + "columnButton2");
            Until(() => game.winDialog.gameObject.activeSelf, 16);
            Assert.Equal("1800", game.winDialog.winTxt.text);
            Assert.Equal("1800", game.winDialog.winSingleTxt.text);
            Assert.Equal(Constants_JJ.YOU_WIN, Status);
            // With 7 prizes the outer wheel stops 1 slot round (360/7 ≈ 51.429°) and the inner
            // wheel 2 slots round (≈ 102.857°), checked to 3 decimals.
            Assert.Equal(360f / 7, game.wheelController.outerWheel.transform.eulerAngles.z, 3);
            Assert.Equal(720f / 7, game.wheelController.innerWheel.transform.eulerAngles.z, 3);
            Assert.Same(game.winSprite, Find(G + "12W").transform.GetChild(1).GetComponent<Image>().sprite);
            Transform first = game.scoreCard.gamehistoryObjs[0];
            Assert.Same(game.scoreCard.cardValueI[1], first.GetChild(0).GetComponent<Image>().sprite);
            Assert.Same(game.scoreCard.cardSuiteI[2], first.GetChild(1).GetComponent<Image>().sprite);

            // In the next round the balance is settled and the bets are gone; 2 s into the 10 s
            // window the timer reads 6 to 9.
            Until(() => Status == Constants_JJ.PLACE_YOUR_CHIPS, 8);
            Assert.Equal("6550", game.balanceTxt.text);
            Assert.Equal(6550, server.Balance("alice"));
            Assert.Equal("0", game.inplayTxt.text);
            Assert.Empty(game.seatBetDict);
            EngineDriver.RunSeconds(2);
            Assert.InRange(int.Parse(game.timerTxt.text), 6, 9);
            NoErrors();
        }

        [Fact]
        public void ClearDoubleRepeatAndRemove()
        {
            Enter(10);
            // Result 00 matches neither bet, so 200 is lost and 4800 is left for the next round.
            server.SetNextResult("JJ1", "00");
            Chip(100);
            Seat("12");
            Seat("03");
            Until(() => Status == Constants_JJ.NO_MORE_PLAY, 12);
            Until(() => Status == Constants_JJ.PLACE_YOUR_CHIPS, 12);
            // The new round offers repeat for the last round's bets, and clear is off while no
            // chip is down.
            Assert.True(game.repeatBtn.gameObject.activeSelf && game.repeatBtn.interactable);
            Assert.False(game.clearBtn.interactable);

            // Repeat puts 100 back on 12 and 03 (4600 left) and then turns itself off.
            Click(G + "repeatBtn");
            Assert.Equal(new[] { 100, 100 }, new[] { "12", "03" }.Select(Bet));
            Assert.False(game.repeatBtn.interactable);
            Chip(500);
            Seat("12");
            // Double takes 03 to 200, but 12 going from 600 to 1200 passes its limit: the error
            // shows, 12 stays 600, and only the extra 100 is charged, 4100 − 100 = 4000.
            Click(G + "doubleBtn");
            Assert.Equal(Constants_JJ.MAX_LIMIT_REACHED, Status);
            Assert.Equal(new[] { 600, 200 }, new[] { "12", "03" }.Select(Bet));
            Assert.Equal("4000", game.balanceTxt.text);

            // In remove mode a seat click takes off one chip: the 500 from 12 and 100 from 03,
            // back to 4600.
            Click(G + "removeBtn");
            Seat("12");
            Seat("03");
            Assert.Equal(new[] { 100, 100 }, new[] { "12", "03" }.Select(Bet));
            Assert.Equal("4600", game.balanceTxt.text);

            // Clear returns the remaining 200 (4800 left), empties the seat labels and offers
            // repeat again.
            Click(G + "clearBtn");
            Assert.Empty(game.seatBetDict);
            Assert.Equal("", Find(G + "betBtnContainer/12").GetComponent<Button_JJ>().valueChipG.transform.GetChild(0).GetComponent<Text>().text);
            Assert.Equal("4800", game.balanceTxt.text);
            Assert.Equal("0", game.inplayTxt.text);
            Assert.True(game.repeatBtn.gameObject.activeSelf && game.repeatBtn.interactable);
            NoErrors();
        }

        // Removing a seat's own chip after one of its group chips was removed must leave the group's chip on the group.
        [Fact]
        public void RemovingASeatChipAfterAGroupChipLeavesTheGroup()
        {
            Enter();
            Chip(10);
            // Two clicks put 10 on each of 01, 11 and 21 twice, so the column label shows 20.
            Click(G + "columnButton1");
            Click(G + "columnButton1");
            Click(G + "removeBtn");
            // Removing on 01 here takes a column chip, so the column label drops to 10.
            Seat("01");
            Assert.Equal("10", game.columnButton[1].valueChipG.transform.GetChild(0).GetComponent<Text>().text);
            Chip(10);
            // A fresh 10 on 01 and then a remove on 01 takes that seat chip: 01 ends at 10, 11 and
            // 21 keep 20, and the column keeps 10.
            Seat("01");
            Click(G + "removeBtn");
            Seat("01");
            Assert.Equal(new[] { 10, 20, 20 }, new[] { "01", "11", "21" }.Select(Bet));
            Assert.Equal("10", game.columnButton[1].valueChipG.transform.GetChild(0).GetComponent<Text>().text);
            NoErrors();
        }

        Text ReportText(Func<ReportItem_JJ, Text> field)
        {
            // The newest report row is the list's last child.
            Transform list = game.infoPanel.reportCont.transform.GetChild(0).GetChild(0);
            return field(list.GetChild(list.childCount - 1).GetComponent<ReportItem_JJ>());
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForADateRange()
        {
            Enter(10);
            // 100 on 12 and 50 on 03 with result 12: 150 played, and the 100 on 12 wins 1200.
            server.SetNextResult("JJ1", "12");
            Chip(100);
            Seat("12");
            Chip(50);
            Seat("03");
            Until(() => Status == Constants_JJ.NO_MORE_PLAY, 12);
            Until(() => Status == Constants_JJ.PLACE_YOUR_CHIPS, 12);

            Click(G + "infoBtn");
            Until(() => !game.infoPanel.historyloadingpanel.activeSelf, 2);
            Assert.Equal("150", game.infoPanel.playTotalT.text);
            Assert.Equal("1200", game.infoPanel.wonTotalT.text);
            HistoryItem_JJ item = game.infoPanel.gameHistoryCont.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<HistoryItem_JJ>();
            Assert.Matches("^[0-9]+JJ[0-9]+$", item.gameIDTxt.text);
            Assert.Equal("WIN", item.resultTxt.text);
            // The list's height is (row height + 10) × the number of entries in the controller's
            // history.
            Assert.Equal((item.GetComponent<RectTransform>().sizeDelta.y + 10) * GameController.Instance.gameHistory.Count, game.infoPanel.gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.y);

            Click(G + "infoPanel/reportBtn");
            Until(() => !game.infoPanel.reportloadingpanel.activeSelf, 2);
            Assert.Equal("150.00", ReportText(r => r.betTxt).text);
            // Day 1 of the month before on both calendars: a range without the round, so the
            // report shows 0.00.
            PickDay(game.infoPanel.reportCalender0, -1, 1);
            PickDay(game.infoPanel.reportCalender1, -1, 1);
            Click(G + "infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            Assert.Equal("0.00", ReportText(r => r.betTxt).text);
            // With the to-calendar moved a month forward to today's day, the range covers the
            // round again.
            PickDay(game.infoPanel.reportCalender1, 1, DateTime.Now.Day);
            Click(G + "infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            Assert.Equal("150.00", ReportText(r => r.betTxt).text);
            Assert.Equal("1200.00", ReportText(r => r.wonTxt).text);

            // Failed requests hide the loading overlays and give the view button back.
            ClickWithRequestsFailing(G + "infoPanel/historyBtn", G + "infoPanel/reportBtn", G + "infoPanel/reportViewBtn");
            Assert.False(game.infoPanel.historyloadingpanel.activeSelf);
            Assert.False(game.infoPanel.reportloadingpanel.activeSelf);
            Assert.True(game.infoPanel.reportViewBtn.interactable);
            // Once requests work again, viewing the report brings the round back.
            Click(G + "infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            Assert.Equal("150.00", ReportText(r => r.betTxt).text);
            NoErrors();
        }

        // The lag monitor's PING_PONG corrects the game's timer once a round through gameTimeR.
        [Fact]
        public void LagCorrectsTheTimerOnce()
        {
            Enter(30);
            // 2500 ms of lag: 21 s of driving takes 21 off, and one correction of 2.5 more gives
            // 23.5, inside 23 to 25.
            server.Lag = 2500;
            float before = game.gameTime;
            EngineDriver.RunSeconds(21);
            Assert.InRange(before - game.gameTime, 23, 25);
            NoErrors();
        }
    }
}
