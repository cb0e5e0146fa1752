// RT1 (roulette, RT1.GameR): its jobs run through the host's scene on simulated time.
using System.Collections.Generic;
using System.Linq;
using GameServer;
using RT1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kind = RT1.ButtonConnecter.GroupBetType;

namespace Tests
{
    public class RTTests : SceneTest
    {
        const string Game = "Main Camera/gameContainer/GameR(Clone)";
        GameR game;

        // Logs in, joins RT1 from the lobby and waits for init (a round of 8 s betting).
        void Enter()
        {
            Start(new ServerSettings { BettingSeconds = 8 });
            Login("alice", "alice123");
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/RT1");
            Until(() => EngineDriver.Find(Game) != null && Find(Game).GetComponent<GameR>().TimerTxt.text != "");
            game = Find(Game).GetComponent<GameR>();
        }

        // A group bet spot under the table, with the numbers it covers, as the scene holds it.
        ButtonConnecter Spot(string name, Kind kind, params string[] seats)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(game.buttonContainer);
            go.AddComponent<Image>();
            ButtonConnecter spot = go.AddComponent<ButtonConnecter>();
            spot.ConnectButtons = seats;
            spot._groupBetTypes = kind;
            EngineDriver.Step();
            return spot;
        }

        static string[] Range(int from, int to, int step = 1) =>
            Enumerable.Range(0, (to - from) / step + 1).Select(i => (from + i * step).ToString()).ToArray();

        void Chip(int index) => EngineDriver.Click(game.selectedChip[index]);

        void Bet(string seat, bool right = false) => Click(Game + "/" + seat, right);

        int Shown(Text text) => int.Parse(text.text);

        [Fact]
        public void EnterShowsBalanceRoomScoreCardAndCountdown()
        {
            Enter();
            Assert.Equal("5000", game.balanceTxt.text);
            Assert.Equal("5000", UI.header.balanceText.text);
            Assert.Matches("^10\\d\\d$", game.txtRoomID.text);
            Assert.All(game.gamePlayHis, row => Assert.NotEqual("", row.GetChild(1).GetComponent<Text>().text));
            Assert.Equal(Constants_RT1.PLACE_YOUR_CHIPS, game.txtMsg.text);
            int left = Shown(game.TimerTxt);
            EngineDriver.RunSeconds(2);
            Assert.Equal(left - 2, Shown(game.TimerTxt));
            Assert.Empty(EngineDriver.Errors);
        }

        [Fact]
        public void BetsOnSeatsAndSpotsWithTheBalanceAndLimitErrors()
        {
            Enter();
            var spots = new Dictionary<string, ButtonConnecter>
            {
                { "R_GRP2", Spot("split", Kind.Connecter, "1", "2") },
                { "R_GRP3", Spot("street", Kind.Connecter, "1", "2", "3") },
                { "R_GRP4", Spot("corner", Kind.Connecter, "1", "2", "4", "5") },
                { "R_GRP6", Spot("line", Kind.Connecter, Range(1, 6)) },
                { "R_GRPR12", Spot("dozen", Kind.R1, Range(1, 12)) },
                { "R_GRPC12", Spot("column", Kind.C1, Range(1, 34, 3)) },
                { "R_GRP19-36", Spot("high", Kind.SH, Range(19, 36)) },
                { "R_GRPB", Spot("black", Kind.BLACK, game.blackButtonID) },
                { "R_GRPE", Spot("even", Kind.EVEN, Range(2, 36, 2)) },
            };
            server.SendTransferPoints("alice", 5000);
            EngineDriver.RunSeconds(0.1f);
            Chip(1);
            Bet("17");
            Bet("37");
            foreach (ButtonConnecter spot in spots.Values)
            {
                EngineDriver.Click(spot.gameObject);
            }
            Assert.Equal(50, game.curChip);
            Assert.Equal(new[] { 50, 50 }, new[] { game.seatBetDict["17"], game.seatBetDict["37"] });
            Assert.All(spots.Values, s => Assert.Equal(50, game.groupBetDict[s.name]));
            Assert.Equal(10000 - 11 * 50, game.balance);
            Assert.Equal(550, Shown(game.txtInPlay));

            Chip(5);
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
            Assert.Equal(10000 - 5550, server.Balance("alice"));
            Assert.Equal(5550, Shown(game.txtInPlay));
            // 24 is black, even, high, not in the dozen, column or the small spots: 3 spots of 18 pay 50*38/18 each.
            Until(() => game.winDialog.gameObject.activeSelf);
            Assert.Equal((3 * (50 * 38 / 18)).ToString(), game.winDialog.winTxt.text);
            Assert.Empty(EngineDriver.Errors);
        }

        [Fact]
        public void ClearDoubleAndRemove()
        {
            Enter();
            ButtonConnecter red = Spot("red", Kind.RED, game.redButtonID);
            Chip(2);
            Bet("17");
            Bet("17");
            EngineDriver.Click(red.gameObject);
            Bet("5");
            Click(Game + "/doubleBtn");
            Assert.Equal(400, game.seatBetDict["17"]);
            Assert.Equal(200, game.groupBetDict["red"]);
            Assert.Equal(5000 - 800, game.balance);

            Bet("17", true);
            EngineDriver.Click(red.gameObject, true);
            Assert.Equal(200, game.seatBetDict["17"]);
            Assert.Equal(100, game.groupBetDict["red"]);
            Assert.Equal("200", game.BetButtons[17].GetComponent<BetButton>().chipV.transform.GetChild(0).GetComponent<Text>().text);
            Assert.Equal(5000 - 500, Shown(game.balanceTxt));
            Assert.Equal(500, Shown(game.txtInPlay));

            Click(Game + "/clearBtn");
            Assert.Empty(game.seatBetDict);
            Assert.Empty(game.groupBetDict);
            Assert.Equal(5000, Shown(game.balanceTxt));
            Assert.Equal(0, Shown(game.txtInPlay));
            Assert.False(game.clearBtn.interactable);
            Assert.Empty(EngineDriver.Errors);
        }

        [Fact]
        public void RepeatPlacesThePreviousRoundsBetsRoundAfterRound()
        {
            Enter();
            ButtonConnecter red = Spot("red", Kind.RED, game.redButtonID);
            Chip(2);
            Bet("17");
            EngineDriver.Click(red.gameObject);
            string round = game.spinID;
            Until(() => game.spinID != round && game.repeatBtn.interactable);

            Click(Game + "/repeatBtn");
            Assert.Equal(100, game.seatBetDict["17"]);
            Assert.Equal(100, game.groupBetDict["red"]);
            Assert.Equal(200, Shown(game.txtInPlay));
            // The same seat bet a second round: the next reset still starts the round.
            round = game.spinID;
            Until(() => game.spinID != round, 25);
            Until(() => game.txtMsg.text == Constants_RT1.PLACE_YOUR_CHIPS, 3);
            Assert.Equal(new[] { "17" }, game.previousBet.Keys);
            Assert.Empty(EngineDriver.Errors);
        }

        [Fact]
        public void ResultSpinsToTheServersNumberShowsTheWinAndTheNextRoundStarts()
        {
            Enter();
            Chip(2);
            Bet("37");
            Bet("8");
            server.SetNextResult("RT1", "00");
            string round = game.spinID;
            Until(() => game.winDialog.gameObject.activeSelf, 25);
            WheelR1 wheel = game.wheel.GetComponent<WheelR1>();
            Assert.Same(wheel.placeHolders[37], wheel.ball.transform.parent);
            Assert.Equal("3800", game.winDialog.winTxt.text);
            Assert.True(game.gameObject.activeInHierarchy);

            Until(() => game.spinID != round, 5);
            Until(() => game.txtMsg.text == Constants_RT1.PLACE_YOUR_CHIPS, 3);
            Assert.Equal("00", game.Result.text);
            Assert.Equal("00", game.gamePlayHis[0].GetChild(1).GetComponent<Text>().text);
            Assert.Equal(5000 - 200 + 3800, Shown(game.balanceTxt));
            Assert.Equal(game.spinID, game.txtRoomID.text);
            Assert.Equal(int.Parse(round) + 1, int.Parse(game.spinID));
            Assert.Empty(game.seatBetDict);
            Chip(1);
            Bet("3");
            Assert.Equal(50, game.seatBetDict["3"]);
            Assert.Empty(EngineDriver.Errors);
        }

        [Fact]
        public void InfoPanelShowsTodaysHistoryAndAReportForPickedDates()
        {
            Enter();
            Chip(2);
            Bet("4");
            server.SetNextResult("RT1", "4");
            string round = game.spinID;
            Until(() => game.spinID != round, 25);
            EngineDriver.RunSeconds(2);

            Click(Game + "/infoBtn");
            Until(() => !game.infoPanel.historyloadingpanel.activeSelf, 2);
            Transform rows = game.infoPanel.gameHistoryCont.transform.GetChild(0).GetChild(0);
            Assert.Equal(1, rows.childCount);
            Assert.Equal("100", game.infoPanel.playTotalT.text);
            Assert.Equal("3800", game.infoPanel.wonTotalT.text);

            EngineDriver.Click(game.infoPanel.reportBtn.gameObject);
            foreach (CalendarController calendar in new[] { game.infoPanel.reportCalender0, game.infoPanel.reportCalender1 })
            {
                calendar.ShowCalendar(calendar._currentDate);
                calendar._dateItems.First(item => item.activeSelf && item.GetComponentInChildren<Text>().text == System.DateTime.Now.Day.ToString())
                    .GetComponent<CalendarDateItem>().OnDateItemClick();
            }
            EngineDriver.Click(game.infoPanel.reportViewBtn.gameObject);
            Until(() => game.infoPanel.reportViewBtn.interactable, 2);
            Assert.Equal(100, game.infoPanel.reportHistory.Single().playChips);
            Assert.Equal(3800, game.infoPanel.reportHistory.Single().wonChips);
            Assert.Empty(EngineDriver.Errors);
        }
    }
}
