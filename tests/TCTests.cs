// TC's jobs (rooms TC1 and TC2) and the lobby jobs that need a game, run from the start through the host's scene on simulated time.
using System;
using System.Linq;
using Aptitude;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TCTests : SceneTest
    {
        const string G = "Main Camera/gameContainer/GameTC(Clone)";

        static GameTC Game => Find(G).GetComponent<GameTC>();

        // Starts the scene with short rounds, logs in and enters the room.
        GameTC Enter(string user, string password, string room = "TC1", ServerSettings settings = null)
        {
            Start(settings ?? new ServerSettings { BettingSeconds = 20, ResultSeconds = 4 });
            return EnterRoom<GameTC>(user, password, room, g => g.timerTxt.text != "");
        }

        static void Chip(int index) => Click(G + "/betChipsController/betChips" + index);

        static void Bet(string seat, bool right = false)
        {
            string path = seat.Length == 1 ? G + "/singleBtnContainer/" + seat
                : seat.Length == 2 ? G + "/doubleBtnContainer/" + seat
                : G + "/tripleTabManager/tabs" + seat[0] + "/" + seat;
            Click(path, right);
        }

        static string Text(string name) => TextOf(G + "/" + name);

        static string Status => Text("statusMsgTxt");

        static int Staked(GameTC game) => game.seatBetDict.Values.Sum();

        static string Alert => UI.popupManager.alertPopup.gameObject.activeSelf ? UI.popupManager.alertPopup.messageText.text.Replace("\n", " ") : "";

        static ReportItem_TC LastReport()
        {
            Transform rows = Game.infoPanel.reportCont.transform.GetChild(0).GetChild(0);
            return rows.GetChild(rows.childCount - 1).GetComponent<ReportItem_TC>();
        }

        // A stopped game's timer ends its last second, then stands still.
        static void TimerStopped(GameTC game)
        {
            EngineDriver.RunSeconds(1.1f);
            float stopped = game.gameTime;
            EngineDriver.RunSeconds(3);
            Assert.Equal(stopped, game.gameTime);
        }

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            GameTC game = Enter("bob", "bob123");

            Assert.Equal(LobbyState.IN_GAME, UI.lobbyState);
            Assert.Equal("1000", Text("balanceTxt"));
            Assert.Equal("10TC01", Text("roomIDTxt"));
            Assert.Equal("Place your chips", Status);
            int seconds = int.Parse(Text("timerTxt"));
            Assert.InRange(seconds, 15, 20);
            EngineDriver.RunSeconds(2);
            Assert.Equal(seconds - 2, int.Parse(Text("timerTxt")));
            // The score card holds the last ten results, a digit a box.
            for (int i = 0; i < 10; i++)
            {
                Transform box = game.scoreCard.gamehistoryObjs[i];
                Assert.Matches("^[0-9]$", box.GetChild(0).GetComponent<Text>().text);
                Assert.Matches("^[0-9]$", box.GetChild(2).GetComponent<Text>().text);
            }
            Assert.Equal(WheelController_TC.BonusType.BONUS_2, game.wheelController.bonusType);

            // A reconnect response (as GameController passes it) restarts the countdown in place of the running one.
            game.UpdateReconnectResponse(GameController.Instance.playerBalance, 0, "10", 15, "", 1000, 1000, 1000, false, 1,
                Enumerable.Repeat(new GameUtil.SpinHistory("472", 1), 10).ToList(), true);
            EngineDriver.RunSeconds(2);
            Assert.Equal(13, game.gameTime);
            NoErrors();
        }

        [Fact]
        public void TC2PlaysWithoutTheBonus()
        {
            GameTC game = Enter("alice", "alice123", "TC2");

            Assert.Equal("10TC02", Text("roomIDTxt"));
            Assert.Equal(WheelController_TC.BonusType.NO_BONUS, game.wheelController.bonusType);
            NoErrors();
        }

        [Fact]
        public void BetsOnSeatsGroupsAndRandomButtonsWithTheirErrors()
        {
            GameTC game = Enter("bob", "bob123", settings: new ServerSettings { BettingSeconds = 20, ResultSeconds = 4, SingleBetLimit = 100 });

            // Ten random double seats of 100 take the whole balance; every one fits, so no error shows.
            Chip(2);
            Assert.Equal(100, game.betChipsController.curSelectedChip);
            Click(G + "/doubleRandomButton1");
            Assert.Equal(10, game.seatBetDict.Count(b => b.Key.Length == 2 && b.Value == 100));
            Assert.Equal("0", Text("balanceTxt"));
            Assert.Equal("1000", Text("inplayTxt"));
            Assert.Equal("Place your chips", Status);
            // Nothing is left for the triple section.
            Click(G + "/tripleRandomButton0");
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, Status);
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, Alert);
            UI.popupManager.DisablePopups();
            // Five random double seats of 10 take the place of the section's bets.
            Chip(0);
            Click(G + "/doubleRandomButton0");
            Assert.Equal(5, game.seatBetDict.Count(b => b.Key.Length == 2 && b.Value == 10));
            Assert.Equal(50, Staked(game));
            Assert.Equal("950", Text("balanceTxt"));

            // Seat bets: a single, a triple on tab 4, and the row 4 and column 2 buttons.
            Chip(1);
            Bet("3");
            Bet("3");
            Chip(0);
            Click(G + "/tripleTabManager/tabButtons4");
            Assert.Equal(4, game.tripleTabManager.currentTab);
            Bet("472");
            int before = game.seatBetDict.TryGetValue("47", out int on47) ? on47 : 0;
            Click(G + "/R4");
            Click(G + "/tripleTabManager/C2");
            Assert.Equal(100, game.seatBetDict["3"]);
            Assert.Equal(before + 10, game.seatBetDict["47"]);
            Assert.Equal(20, game.seatBetDict["472"]);
            Assert.Equal(10, game.seatBetDict["402"]);
            Assert.Equal(50 + 100 + 10 + 100 + 100, Staked(game));
            Assert.Equal((1000 - Staked(game)).ToString(), Text("balanceTxt"));
            Assert.Equal(Staked(game).ToString(), Text("inplayTxt"));
            Assert.Equal("PLAY: 100", TextOf(G + "/buttonControl/single/PlayTxt"));
            Assert.Equal("PLAY: 110", TextOf(G + "/buttonControl/triple0/PlayTxt"));
            Assert.Equal("20", TextOf(G + "/tripleTabManager/tabs4/472/child1"));

            // Five random triple seats of 10 on tab 4 take the place of its bets.
            Click(G + "/tripleRandomButton0");
            Assert.Equal(5, game.seatBetDict.Count(b => b.Key.Length == 3));
            Assert.Equal(150 + 100 + 50, Staked(game));

            // Mistakes: 1000 on a seat is past the balance, a third 50 on seat 3 past the single limit of 100.
            Chip(4);
            Bet("8");
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, Status);
            Chip(1);
            Bet("3");
            Assert.Equal(Constants_TC.MAX_LIMIT_REACHED, Status);
            Assert.Equal(100, game.seatBetDict["3"]);
            Assert.False(game.seatBetDict.ContainsKey("8"));
            Assert.Equal("700", Text("balanceTxt"));
            NoErrors();
        }

        [Fact]
        public void ClearDoubleRemoveAndRepeatThePreviousRound()
        {
            GameTC game = Enter("alice", "alice123", settings: new ServerSettings { BettingSeconds = 20, ResultSeconds = 4, SingleBetLimit = 300 });

            Chip(1);
            Bet("3");
            Bet("47");
            Click(G + "/clearBtn");
            Assert.Empty(game.seatBetDict);
            Assert.Equal("5000", Text("balanceTxt"));
            Assert.Equal("0", Text("inplayTxt"));
            Assert.False(game.clearBtn.interactable);

            Bet("3");
            Bet("3");
            Chip(0);
            Bet("47");
            Click(G + "/doubleBtn");
            Assert.Equal(200, game.seatBetDict["3"]);
            Assert.Equal(20, game.seatBetDict["47"]);
            // Mistake: seat 3 doubled again would pass the single limit of 300; only 47 is doubled.
            Click(G + "/doubleBtn");
            Assert.Equal(Constants_TC.MAX_LIMIT_REACHED, Status);
            Assert.Equal(200, game.seatBetDict["3"]);
            Assert.Equal(40, game.seatBetDict["47"]);
            Assert.Equal("4760", Text("balanceTxt"));

            // Remove takes back the last chips of a seat; so does a right click.
            Click(G + "/removeBtn");
            Bet("3");
            Assert.Equal(100, game.seatBetDict["3"]);
            Bet("47", true);
            Assert.Equal(20, game.seatBetDict["47"]);
            Assert.Equal("4880", Text("balanceTxt"));
            Assert.Equal("120", Text("inplayTxt"));

            // The next round offers Repeat in place of Double, which places the previous round's bets again.
            Until(() => game.repeatBtn.gameObject.activeInHierarchy && game.repeatBtn.interactable);
            Assert.False(game.doubleBtn.gameObject.activeSelf);
            Assert.Empty(game.seatBetDict);
            int balance = int.Parse(Text("balanceTxt"));
            Click(G + "/repeatBtn");
            Assert.Equal(100, game.seatBetDict["3"]);
            Assert.Equal(20, game.seatBetDict["47"]);
            Assert.Equal((balance - 120).ToString(), Text("balanceTxt"));
            Assert.Equal("100", TextOf(G + "/singleBtnContainer/3/child1"));
            Assert.False(game.repeatBtn.interactable);
            NoErrors();
        }

        [Fact]
        public void InitGameAgainBuildsOneBoardWithOneActionPerClick()
        {
            GameTC game = Enter("alice", "alice123");

            // As UIManager does for a game it makes: init, then ask for the round.
            game.InitGame(game.gameID);
            GameController.Instance.SendSpawnRequest();
            Until(() => !game.buttonBlocker.activeSelf, 2);
            // One countdown runs: 2 s take 2 off the timer.
            float time = game.gameTime;
            EngineDriver.RunSeconds(2);
            Assert.Equal(time - 2, game.gameTime);
            Assert.Equal(10, game.singleBtnContainer.childCount);
            Assert.Equal(100, game.doubleBtnContainer.childCount);
            Assert.Equal(100, game.tripleTabManager.tabs[4].transform.childCount);

            Chip(1);
            Bet("3");
            Click(G + "/doubleBtn");
            Assert.Equal(100, game.seatBetDict["3"]);
            Assert.Equal("PLAY: 100", TextOf(G + "/buttonControl/single/PlayTxt"));
            // Fifty random double seats, all different.
            Chip(0);
            Click(G + "/doubleRandomButton9");
            Assert.Equal(50, game.seatBetDict.Count(b => b.Key.Length == 2 && b.Value == 10));
            Assert.Equal((5000 - 600).ToString(), Text("balanceTxt"));
            NoErrors();
        }

        [Fact]
        public void ATrayClosedAndOpenedAgainBeforeItsSlideEndsStaysOpen()
        {
            GameTC game = Enter("bob", "bob123");
            ButtonControl_TC trays = game.buttonControl;
            // Where the scene puts them: parked on the left, open at the end position.
            trays.defaultLeftPos.position = new Vector3(-500, 0, 0);
            trays.endPos[2].position = new Vector3(200, 0, 0);

            // The triple tray's button, as the scene wires it: open, close, and open again 0.2 s into the close slide.
            trays.ButtonContainersOpen(2);
            EngineDriver.RunSeconds(1);
            trays.ButtonContainersOpen(2);
            EngineDriver.RunSeconds(0.2f);
            trays.ButtonContainersOpen(2);
            EngineDriver.RunSeconds(1);
            Assert.Equal(200, game.tripleTabManager.tripleContainer.position.x);
            NoErrors();
        }

        [Fact]
        public void StopBettingSendsTheBetsAndTheServerAcceptsThem()
        {
            GameTC game = Enter("bob", "bob123");

            Chip(1);
            Bet("3");
            Chip(0);
            Bet("47");
            Click(G + "/tripleTabManager/tabButtons4");
            Bet("472");
            // Mistake: 1000 is past the balance left.
            Chip(4);
            Bet("88");
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, Status);
            Assert.Equal(1000, server.Balance("bob"));

            Until(() => Status == Constants_TC.NO_MORE_PLAY);
            Assert.True(game.buttonBlocker.activeSelf);
            Assert.False(game.clearBtn.interactable);
            Until(() => server.Balance("bob") == 930);
            EngineDriver.RunSeconds(0.5f);
            // The reply keeps the bets in play; a bet now is refused.
            Bet("5");
            Assert.Equal(3, game.seatBetDict.Count);
            Assert.Equal("70", Text("inplayTxt"));
            Assert.Equal("930", Text("balanceTxt"));
            Assert.Equal(930, GameController.Instance.playerBalance);
            NoErrors();
        }

        [Fact]
        public void TheResultSpinsShowsTheWinAndTheNextRoundStarts()
        {
            GameTC game = Enter("alice", "alice123");

            Chip(1);
            Bet("2");
            Chip(0);
            Bet("72");
            Bet("5");
            Click(G + "/tripleTabManager/tabButtons4");
            Bet("472");
            Bet("473");
            server.SetNextResult("TC1", "472");

            Until(() => game.winDialog.gameObject.activeSelf);
            Assert.Equal(new[] { "4", "7", "2" }, new[] { game.wheelController.highlight.outerHightlightTxt.text,
                game.wheelController.highlight.midHightlightTxt.text, game.wheelController.highlight.innerHightlightTxt.text });
            Assert.Equal(new[] { 144f, 252f, 72f }, new[] { game.wheelController.outerWheel.transform.eulerAngles.z,
                game.wheelController.midWheel.transform.eulerAngles.z, game.wheelController.innerWheel.transform.eulerAngles.z });
            Assert.True(Find(G + "/wheelController/resultTxt").activeInHierarchy);
            // The player has no bonus: TC1's bonus wheel shows no bonus value.
            Assert.False(game.wheelController.bonusValueImg.gameObject.activeSelf);
            Assert.Equal("472", TextOf(G + "/wheelController/resultTxt"));
            // Stakes times outcomes: 50 x 10, 10 x 100, 10 x 1000.
            Assert.Equal("11500", TextOf(G + "/winDialog/winTxt"));
            Assert.Equal("500", TextOf(G + "/winDialog/winSingleTxt"));
            Assert.Equal("1000", TextOf(G + "/winDialog/winDoubleTxt"));
            Assert.Equal("10000", TextOf(G + "/winDialog/winTripleTxt"));
            Assert.Equal("11500", Text("winTxt"));
            Assert.Equal(Constants_TC.YOU_WIN, Status);
            Assert.Equal("WIN: 1000", TextOf(G + "/buttonControl/doubles0/winTxt"));
            Assert.Same(game.winNumImg, Find(G + "/doubleBtnContainer/72").GetComponent<Image>().sprite);
            Transform box = game.scoreCard.gamehistoryObjs[0];
            Assert.Equal("472", box.GetChild(0).GetComponent<Text>().text + box.GetChild(1).GetComponent<Text>().text + box.GetChild(2).GetComponent<Text>().text);

            // reset: the new balance, a new countdown, an empty board.
            Until(() => Status == Constants_TC.PLACE_YOUR_CHIPS);
            Assert.Equal((5000 - 90 + 11500).ToString(), Text("balanceTxt"));
            Assert.Equal(5000 - 90 + 11500, server.Balance("alice"));
            Assert.Empty(game.seatBetDict);
            Assert.Equal("0", Text("inplayTxt"));
            Assert.Equal("", TextOf(G + "/singleBtnContainer/2/child1"));
            Assert.Equal("20", Text("timerTxt"));
            // The room id shows the next round's number (the server counts rounds over all rooms).
            Assert.Equal("10TC09", Text("roomIDTxt"));
            EngineDriver.RunSeconds(4);
            Assert.False(game.winDialog.gameObject.activeSelf);

            // Back in the lobby, the header shows the balance the server holds.
            Click("Main Camera/header/closeButton");
            Until(() => UI.lobbyState == LobbyState.LOBBY, 2);
            Assert.Equal("16410", UI.header.balanceText.text);
            NoErrors();
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForADateRange()
        {
            GameTC game = Enter("bob", "bob123");
            Chip(1);
            Bet("2");
            Chip(0);
            Bet("72");
            Chip(4);
            Bet("5");
            server.SetNextResult("TC1", "472");
            Until(() => game.winDialog.gameObject.activeSelf);
            Until(() => Status == Constants_TC.PLACE_YOUR_CHIPS);

            Click(G + "/infoBtn");
            Until(() => !game.infoPanel.historyloadingpanel.activeSelf, 2);
            Assert.True(game.infoPanel.historyPanel.activeSelf);
            Transform rows = game.infoPanel.gameHistoryCont.transform.GetChild(0).GetChild(0);
            Assert.Equal(1, rows.childCount);
            HistoryItem_TC row = rows.GetChild(0).GetComponent<HistoryItem_TC>();
            Assert.Equal(new[] { "10TC01", "60", "1500", "-1440" }, new[] { row.gameIDTxt.text, row.playTxt.text, row.winTxt.text, row.endTxt.text });
            // The content holds the row of 50 and its spacing of 10.
            Assert.Equal(60, ((RectTransform)rows).sizeDelta.y);
            Assert.Equal("60", game.infoPanel.playTotalT.text);

            // From the first of last month to today: the round played counts.
            Click(G + "/infoPanel/reportBtn");
            CalendarController from = game.infoPanel.reportCalender0, to = game.infoPanel.reportCalender1;
            EngineDriver.RunSeconds(0.1f);
            PickDay(from, -1, 1);
            PickDay(to, 0, DateTime.Now.Day);
            Assert.Equal("1/" + DateTime.Now.AddMonths(-1).Month + "/" + DateTime.Now.AddMonths(-1).Year, from._currentDate.text);
            Click(G + "/infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            EngineDriver.RunSeconds(0.1f);
            ReportItem_TC report = LastReport();
            Assert.Equal(new[] { "bob", "60.00", "1500.00", "-1440.00" },
                new[] { report.nameTxt.text, report.betTxt.text, report.wonTxt.text, report.endPointTxt.text });
            // A range that ends before today holds no rounds.
            PickDay(to, -1, 1);
            Click(G + "/infoPanel/reportViewBtn");
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            EngineDriver.RunSeconds(0.1f);
            Assert.Equal("0.00", LastReport().betTxt.text);

            // A failed request hides the tab's loading panel and gives the view button back.
            ClickWithRequestsFailing(G + "/infoPanel/reportViewBtn", G + "/infoPanel/historyBtn");
            Assert.True(game.infoPanel.reportViewBtn.interactable);
            Assert.False(game.infoPanel.reportloadingpanel.activeSelf);
            Assert.False(game.infoPanel.historyloadingpanel.activeSelf);
            NoErrors();
        }

        [Fact]
        public void LagCorrectsTheTimerOnceARoundAndPastFiveSecondsIsANetworkError()
        {
            GameTC game = Enter("bob", "bob123", settings: new ServerSettings { BettingSeconds = 30, ResultSeconds = 4 });
            server.Lag = 1500;
            float start = game.gameTime;

            // The lag monitor pings every 10 s: the first ping of the round takes 2 s (1.5 rounded up) off the timer.
            EngineDriver.RunSeconds(10);
            Assert.Equal(start - 10 - 2, game.gameTime);
            EngineDriver.RunSeconds(10);
            Assert.Equal(start - 20 - 2, game.gameTime);

            // In the next round a lag past 5 s stops the game.
            server.Lag = 6000;
            Until(() => UI.lobbyState == LobbyState.NETWORK_ERROR);
            Assert.True(game.gameTime > 0);
            Assert.True(UI.networkErrorPanel.activeSelf);
            Assert.True(UI.loginPanel.gameObject.activeInHierarchy);
            Assert.Equal("Unable to connect server...", Alert);
            TimerStopped(game);
            NoErrors();
        }

        [Fact]
        public void ServerStopEndsTheGame()
        {
            GameTC game = Enter("bob", "bob123");
            Chip(1);
            Bet("3");
            Bet("47");

            server.StopRoom("TC1");
            Until(() => UI.lobbyState == LobbyState.STOPPED, 2);
            Assert.Equal(Constants.UNABLE_TO_CONNECT_SERVER, Alert);
            Assert.True(UI.retryConnectionPanel.activeSelf);
            Assert.True(UI.loginPanel.gameObject.activeInHierarchy);
            Assert.Empty(game.seatBetDict);
            TimerStopped(game);
            Assert.Equal(1000, server.Balance("bob"));
            NoErrors();
        }

        [Fact]
        public void AdjustAndTransferPointsShowTheirMessageAndTheBalance()
        {
            GameTC game = Enter("bob", "bob123");
            Chip(1);
            Bet("3");
            Bet("4");

            server.SendAdjustPoints("bob", 100);
            Until(() => Status.StartsWith("Rs."), 2);
            Assert.Equal("Rs.100 has been deducted from your balance.", Status);
            Assert.Equal("800", Text("balanceTxt"));
            // More than the balance left but not more than the balance with the chips in play: the bets are cleared first.
            server.SendAdjustPoints("bob", 850);
            Until(() => Status.Contains("850"), 2);
            Assert.Equal("Insufficient Balance.. Contact admin.", Alert);
            Assert.Equal("50", Text("balanceTxt"));
            Assert.Equal("0", Text("inplayTxt"));
            Assert.Empty(game.seatBetDict);

            server.SendTransferPoints("bob", 300);
            Until(() => Status.Contains("300"), 2);
            Assert.Equal("Rs.300 has been added to your balance.", Status);
            Assert.Equal("350", Text("balanceTxt"));
            Assert.Equal(350, server.Balance("bob"));
            NoErrors();
        }

        [Fact]
        public void ConnectionLostWhilePlayingThenLogInAndPlayAgain()
        {
            GameTC game = Enter("bob", "bob123");
            Chip(1);
            Bet("3");
            Bet("47");

            server.DropConnection("bob", "idle");
            Until(() => UI.lobbyState == LobbyState.RECONNECTING, 2);
            Assert.True(UI.frontPanel.activeSelf);
            Assert.True(UI.loginPanel.gameObject.activeInHierarchy);
            Assert.Empty(game.seatBetDict);
            TimerStopped(game);

            // Reconnected: the kept login and the room again; the bets never sent left the balance whole.
            Click("Main Camera/frontPanel/loginPanel/loginButton");
            Until(() => UI.lobbyState == LobbyState.LOBBY);
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/TC1");
            Until(() => UI.lobbyState == LobbyState.IN_GAME && Game != game && Status == Constants_TC.PLACE_YOUR_CHIPS);
            Assert.Equal("1000", Text("balanceTxt"));
            Bet("3");
            Assert.Equal("990", Text("balanceTxt"));
            NoErrors();
        }
    }
}
