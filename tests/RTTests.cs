// RT1 (roulette, RT1.GameR): its jobs run through the host's scene on simulated time.
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using GameServer;
using RT1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every fact starts with Enter and ends with NoErrors. In between it drives the RT1 table by
    /// clicks on scene paths and game fields, and moves simulated time with EngineDriver.RunSeconds
    /// or Until.
    /// </summary>
    public class RTTests : SceneTest
    {
        /// <summary>
        /// Spot and Bet build their click paths on this root, so if the table hierarchy is renamed,
        /// every helper but Chip misses its target.
        /// </summary>
        const string Game = "Main Camera/gameContainer/GameR(Clone)";
        /// <summary>
        /// Enter sets this field. Chip, Shown's callers and all assertions read it, so a helper
        /// used before Enter throws a NullReferenceException.
        /// </summary>
        GameR game;

        // Logs in, joins RT1 from the lobby and waits for init (a round of 8 s betting).
        void Enter()
        {
            Start(new ServerSettings { BettingSeconds = 8 });
            game = EnterRoom<GameR>("alice", "alice123", "RT1", g => g.TimerTxt.text != "");
        }

        // A group bet spot on the table (SceneData.RT).
        void Spot(string name, bool right = false) => Click(Game + "/buttonContainer/" + name, right);

        /// <summary>
        /// The tests show the chips' values: index 1 stakes 50 and index 2 stakes 100. With index
        /// 5, seat 20 takes 5000 further down.
        /// </summary>
        void Chip(int index) => EngineDriver.Click(game.selectedChip[index]);

        /// <summary>
        /// A seat is a direct child of the table root, named by its number. right = true sends a
        /// right click, which takes one chip off.
        /// </summary>
        void Bet(string seat, bool right = false) => Click(Game + "/" + seat, right);

        /// <summary>
        /// int.Parse throws on empty or non-numeric text, so use this only on labels that show a
        /// number.
        /// </summary>
        int Shown(Text text) => int.Parse(text.text);

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            Enter();
            Assert.Equal("5000", game.balanceTxt.text);
            Assert.Equal("5000", UI.header.balanceText.text);
            // The room id is four digits starting with 10.
            Assert.Matches("^10\\d\\d$", game.txtRoomID.text);
            Assert.All(game.gamePlayHis, row => Assert.NotEqual("", row.GetChild(1).GetComponent<Text>().text));
            Assert.Equal(Constants_RT1.PLACE_YOUR_CHIPS, game.txtMsg.text);
            int left = Shown(game.TimerTxt);
            // A drop of exactly 2 after 2 s shows that the countdown follows simulated whole
            // seconds.
            EngineDriver.RunSeconds(2);
            Assert.Equal(left - 2, Shown(game.TimerTxt));

            // A reconnect's countdown replaces the running one (the values as GameController passes them).
            left = Shown(game.TimerTxt);
            // The fourth argument is the seconds left. Expecting left - 2 after 2.5 s means one
            // countdown runs from that value and the extra half second doesn't show.
            game.UpdateReconnectResponse(5000, 0, game.spinID, left, "", 0, 0, 0, false, 1, new List<GameUtil.SpinHistory>(), true);
            EngineDriver.RunSeconds(2.5f);
            Assert.Equal(left - 2, Shown(game.TimerTxt));
            NoErrors();
        }

        [Fact]
        public void BetsOnSeatsAndSpotsWithTheBalanceAndLimitErrors()
        {
            Enter();
            string[] spots = { "split", "street", "corner", "line", "dozen", "column", "high", "black", "even" };
            // The transfer lifts the balance to 10000, the base of every sum below. The 0.1 s run
            // lets it arrive before betting.
            server.SendTransferPoints("alice", 5000);
            EngineDriver.RunSeconds(0.1f);
            Chip(1);
            Bet("17");
            Bet("37");
            foreach (string spot in spots)
            {
                Spot(spot);
            }
            Assert.Equal(50, game.curChip);
            Assert.Equal(new[] { 50, 50 }, new[] { game.seatBetDict["17"], game.seatBetDict["37"] });
            Assert.All(spots, s => Assert.Equal(50, game.groupBetDict[s]));
            // Two seats and nine spots at 50 each: 11 × 50 = 550 leaves the balance, and the same
            // 550 is in play.
            Assert.Equal(10000 - 11 * 50, game.balance);
            Assert.Equal(550, Shown(game.txtInPlay));

            // The keyboard field's amount replaces the seat's stake (BetButton calls this overload), within the limit.
            game.SendBetRequest("17", 3000, e => { });
            // The stake replaces, not adds: after 3000 then 5000, seat 17 holds 5000 and the
            // balance is 10000 - 10 × 50 - 5000 = 4500.
            game.SendBetRequest("17", 5000, e => { });
            Assert.Equal(5000, game.seatBetDict["17"]);
            Assert.Equal(10000 - 10 * 50 - 5000, game.balance);
            // Seat 17 goes back to 50, which returns the balance to 10000 - 550 = 9450.
            game.SendBetRequest("17", 50, e => { });
            // A spot's stake counts towards its limit too.
            Chip(5);
            Spot("black");
            Assert.Equal(Constants_RT1.MAX_LIMIT_REACHED, game.txtMsg.text);
            Assert.Equal(50, game.groupBetDict["black"]);

            // Seat 20 takes 5000 here (the sums below are 550 + 5000). Adding chip 4 to the same
            // seat then passes its limit, and chip 5 on seat 21 finds only 4450 left.
            Bet("20");
            Chip(4);
            Bet("20");
            Assert.Equal(Constants_RT1.MAX_LIMIT_REACHED, game.txtMsg.text);
            Chip(5);
            Bet("21");
            Assert.Equal(Constants_RT1.NOT_ENOUGH_POINTS, game.txtMsg.text);
            Assert.Equal(10000 - 550 - 5000, Shown(game.balanceTxt));
            Assert.False(game.seatBetDict.ContainsKey("21"));

            // Stop betting sends them all, each spot with its group id, and the server takes them.
            server.SetNextResult("RT1", "24");
            Until(() => game.txtMsg.text == Constants_RT1.BET_ACCEPTED);
            // The server's balance, 10000 - 5550 = 4450, matches the client's.
            Assert.Equal(10000 - 5550, server.Balance("alice"));
            Assert.Equal(5550, Shown(game.txtInPlay));
            // 24 is black, even, high, not in the dozen, column or the small spots: 3 spots of 18 pay 50*36/18 each (1 to 1 and the stake back).
            Until(() => game.winDialog.gameObject.activeSelf);
            Assert.Equal((3 * (50 * 36 / 18)).ToString(), game.winDialog.winTxt.text);
            NoErrors();
        }

        [Fact]
        public void ClearDoubleAndRemove()
        {
            Enter();
            Chip(2);
            Bet("17");
            Bet("17");
            Spot("red");
            Bet("5");
            Click(Game + "/doubleBtn");
            // Chip 2 is 100. Seat 17 had two chips (200), red and seat 5 one each. Doubling gives
            // 400 + 200 + 200 = 800 off 5000.
            Assert.Equal(400, game.seatBetDict["17"]);
            Assert.Equal(200, game.groupBetDict["red"]);
            Assert.Equal(5000 - 800, game.balance);

            // Each right click removes one 100 chip. In play becomes 200 (seat 17) + 100 (red) +
            // 200 (seat 5) = 500.
            Bet("17", true);
            Spot("red", true);
            Assert.Equal(200, game.seatBetDict["17"]);
            Assert.Equal(100, game.groupBetDict["red"]);
            Assert.Equal("200", game.BetButtons[17].GetComponent<BetButton>().chipV.transform.GetChild(0).GetComponent<Text>().text);
            // The seat's chip shows its stake and sits under the table's " (17)" container.
            Assert.Same(Find(Game + "/midButtonContainer/ (17)").transform, game.BetButtons[17].GetComponent<BetButton>().chipV.transform.parent);
            Assert.Equal(5000 - 500, Shown(game.balanceTxt));
            Assert.Equal(500, Shown(game.txtInPlay));

            // Clear refunds all 500, and the clear button turns off while nothing is staked.
            Click(Game + "/clearBtn");
            Assert.Empty(game.seatBetDict);
            Assert.Empty(game.groupBetDict);
            Assert.Equal(5000, Shown(game.balanceTxt));
            Assert.Equal(0, Shown(game.txtInPlay));
            Assert.False(game.clearBtn.interactable);

            // A chip destroyed (as BetChip.MoveToParent does) is made again and shows the next bet.
            ButtonConnecter red = Find(Game + "/buttonContainer/red").GetComponent<ButtonConnecter>();
            Object.Destroy(red.chipV);
            // The 0.1 s run lets frames pass between the destroy and the next bet.
            EngineDriver.RunSeconds(0.1f);
            // A round with only group bets is accepted too.
            Spot("red");
            Assert.True(red.chipV != null && red.chipV.activeSelf);
            Assert.Equal("100", red.chipV.transform.GetChild(0).GetComponent<Text>().text);
            Until(() => game.txtMsg.text == Constants_RT1.BET_ACCEPTED);
            NoErrors();
        }

        [Fact]
        public void RepeatPlacesThePreviousRoundsBetsRoundAfterRound()
        {
            Enter();
            Chip(2);
            Bet("17");
            Spot("red");
            string round = game.spinID;
            // This waits for the next round and for repeat to turn interactable, which needs the
            // previous round's bets.
            Until(() => game.spinID != round && game.repeatBtn.interactable);

            Click(Game + "/repeatBtn");
            Assert.Equal(100, game.seatBetDict["17"]);
            Assert.Equal(100, game.groupBetDict["red"]);
            Assert.Equal(200, Shown(game.txtInPlay));
            // The same seat bet a second round: the next reset still starts the round.
            round = game.spinID;
            Until(() => game.spinID != round, 25);
            Until(() => game.txtMsg.text == Constants_RT1.PLACE_YOUR_CHIPS, 3);
            // previousBet's keys hold only seat 17, not the red spot.
            Assert.Equal(new[] { "17" }, game.previousBet.Keys);
            NoErrors();
        }

        [Fact]
        public void ResultSpinsToTheServersNumberShowsTheWinAndTheNextRoundStarts()
        {
            Enter();
            // A reset of the bonus slot while it settles leaves it at its rest place.
            game.bonusSlot.EnablePanle(true);
            // stop is set before the reset, so the reset happens while the slot settles.
            game.bonusSlot.stop = true;
            EngineDriver.RunSeconds(0.2f);
            game.bonusSlot.Reset();
            EngineDriver.RunSeconds(1);
            Assert.Equal(game.bonusSlot.defaultpos, game.bonusSlot.transform.localPosition.y);

            // Pocket 37 is set to item 19. The angle checks below turn on that value.
            game.spinScriptCS.gameItemNumber[37] = 19;
            Chip(2);
            Bet("37");
            Bet("8");
            // Seats 37 and 8 hold 100 each, and the result "00" pays 3600 = 100 × 36 on seat 37
            // alone. The balance becomes 5000 - 200 + 3600 = 8400.
            server.SetNextResult("RT1", "00");
            string round = game.spinID;
            Until(() => game.winDialog.gameObject.activeSelf, 25);
            WheelR1 wheel = game.wheel.GetComponent<WheelR1>();
            Assert.Same(wheel.placeHolders[37], wheel.ball.transform.parent);
            Assert.Equal("3600", game.winDialog.winTxt.text);
            Assert.True(game.gameObject.activeInHierarchy);
            // The 38-pocket wheel turns to its item (two back, as the immediate path sets it), and the animated path to it.
            Assert.Equal(17 * 360f / 38, game.spinScriptCS.transform.eulerAngles.z, 2);
            game.spinScriptCS.startRotation("37", 1);
            Assert.Equal(19 * 360f / 38, game.spinScriptCS.transform.eulerAngles.z, 2);

            Until(() => game.spinID != round, 5);
            Until(() => game.txtMsg.text == Constants_RT1.PLACE_YOUR_CHIPS, 3);
            Assert.Equal("00", game.Result.text);
            Assert.Equal("00", game.gamePlayHis[0].GetChild(1).GetComponent<Text>().text);
            Assert.Equal(5000 - 200 + 3600, Shown(game.balanceTxt));
            Assert.Equal(game.spinID, game.txtRoomID.text);
            // spinID goes up by one each round and becomes the shown room id.
            Assert.Equal(int.Parse(round) + 1, int.Parse(game.spinID));
            Assert.Empty(game.seatBetDict);
            Chip(1);
            Bet("3");
            // With the bet tables emptied by the new round, a 50 chip places a fresh bet.
            Assert.Equal(50, game.seatBetDict["3"]);
            NoErrors();
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForPickedDates()
        {
            Enter();
            Chip(2);
            Bet("4");
            // 100 on seat 4 with result 4 wins 3600. These are the play and won totals the panel
            // shows.
            server.SetNextResult("RT1", "4");
            string round = game.spinID;
            Until(() => game.spinID != round, 25);
            EngineDriver.RunSeconds(2);

            // Failed requests hide the loading panels and give the view button back.
            ClickWithRequestsFailing(Game + "/infoBtn", Game + "/infoPanel/reportBtn", Game + "/infoPanel/reportViewBtn");
            Assert.False(game.infoPanel.historyloadingpanel.activeSelf);
            Assert.False(game.infoPanel.reportloadingpanel.activeSelf);
            Assert.True(game.infoPanel.reportViewBtn.interactable);

            EngineDriver.Click(game.infoPanel.historyBtn.gameObject);
            Until(() => !game.infoPanel.historyloadingpanel.activeSelf, 2);
            Transform rows = game.infoPanel.gameHistoryCont.transform.GetChild(0).GetChild(0);
            Assert.Equal(1, rows.childCount);
            // One row makes the list as tall as the row prefab plus 10.
            Assert.Equal(game.infoPanel.historyPrefab.GetComponent<RectTransform>().sizeDelta.y + 10, rows.GetComponent<RectTransform>().sizeDelta.y);
            Assert.Equal("100", game.infoPanel.playTotalT.text);
            Assert.Equal("3600", game.infoPanel.wonTotalT.text);

            EngineDriver.Click(game.infoPanel.reportBtn.gameObject);
            // The same day, today, on both calendars makes the report cover today only.
            PickDay(game.infoPanel.reportCalender0, 0, System.DateTime.Now.Day);
            PickDay(game.infoPanel.reportCalender1, 0, System.DateTime.Now.Day);
            EngineDriver.Click(game.infoPanel.reportViewBtn.gameObject);
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            Assert.Equal(100, game.infoPanel.reportHistory.Single().playChips);
            Assert.Equal(3600, game.infoPanel.reportHistory.Single().wonChips);

            // In keyboard mode Esc closes the open info panel, and the game stays.
            UI.inputType = InputType.KEYBOARD;
            EngineDriver.PressKey(KeyCode.Escape);
            EngineDriver.RunSeconds(0.1f);
            Assert.False(game.infoPanel.gameObject.activeSelf);
            Assert.Equal(LobbyState.IN_GAME, UI.lobbyState);
            NoErrors();
        }
    }
}
