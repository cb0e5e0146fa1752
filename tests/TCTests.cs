// TC's jobs (rooms TC1 and TC2) and the lobby jobs that need a game, run from the start through the host's scene on simulated time.
using System;
using System.Linq;
using Aptitude;
using AssetBundles;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TCTests : SceneTest
    {
        const string G = "Main Camera/gameContainer/GameTC(Clone)";
        static readonly int[] ChipValues = { 10, 50, 100, 500, 1000, 5, 20, 200, 2000, 5000 };

        static GameTC Game => Find(G).GetComponent<GameTC>();

        // Starts the scene with short rounds, sets what the game's scene holds as values (chip values, the random
        // buttons' counts, TC1's bonus wheel), logs in and enters the room.
        GameTC Enter(string user, string password, string room = "TC1", ServerSettings settings = null)
        {
            Start(settings ?? new ServerSettings { BettingSeconds = 20, ResultSeconds = 4 });
            AssetBundleLoadAssetOperation load = AssetBundleManager.LoadAssetAsync("tc1", "GameTC", typeof(GameObject));
            EngineDriver.Step();
            GameTC prefab = load.GetAsset<GameObject>().GetComponent<GameTC>();
            for (int i = 0; i < ChipValues.Length; i++)
            {
                prefab.betChipsController.betChips[i].chipValue = ChipValues[i];
                prefab.doubleRandomButton[i].GetComponent<RandomButton_TC>().totalButtons = 5 * (i + 1);
                prefab.tripleRandomButton[i].GetComponent<RandomButton_TC>().totalButtons = 5 * (i + 1);
            }
            prefab.wheelController.bonusType = WheelController_TC.BonusType.BONUS_2;

            Type("Main Camera/frontPanel/loginPanel/userNameField", user);
            Type("Main Camera/frontPanel/loginPanel/passwordField", password);
            Click("Main Camera/frontPanel/loginPanel/loginButton");
            Until(() => UI.lobbyState == LobbyState.LOBBY);
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/" + room);
            Until(() => EngineDriver.Find(G) != null && Game.timerTxt.text != "");
            return Game;
        }

        // A row or column button of the double section, or of the triple section's current tab, as the scene holds them.
        static string GroupButton(string name, GroupBtn_TC.Section section, bool row)
        {
            Transform parent = section == GroupBtn_TC.Section.DOUBLE ? Find(G).transform : Game.tripleTabManager.transform;
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            go.AddComponent<Button>();
            GroupBtn_TC group = go.AddComponent<GroupBtn_TC>();
            group.section = section;
            group.rowBtn = row;
            return (section == GroupBtn_TC.Section.DOUBLE ? G : G + "/tripleTabManager") + "/" + name;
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

        static string Alert => UI.popupManager.alertPopup.gameObject.activeSelf ? UI.popupManager.alertPopup.messageText.text : "";

        static void NoErrors() => Assert.Empty(EngineDriver.Errors);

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
            Click(GroupButton("R4", GroupBtn_TC.Section.DOUBLE, true));
            Click(GroupButton("C2", GroupBtn_TC.Section.TRIPLE, false));
            Assert.Equal(100, game.seatBetDict["3"]);
            Assert.Equal(before + 10, game.seatBetDict["47"]);
            Assert.Equal(20, game.seatBetDict["472"]);
            Assert.Equal(10, game.seatBetDict["402"]);
            Assert.Equal(50 + 100 + 10 + 100 + 100, Staked(game));
            Assert.Equal((1000 - Staked(game)).ToString(), Text("balanceTxt"));
            Assert.Equal(Staked(game).ToString(), Text("inplayTxt"));
            Assert.Equal("PLAY: 100", TextOf(G + "/buttonControl/single/PlayTxt"));
            Assert.Equal("20", TextOf(G + "/tripleTabManager/tabs4/472/child1"));

            // Five random triple seats of 10 on tab 4 take the place of its bets.
            Click(G + "/tripleRandomButton0");
            Assert.Equal(5, game.seatBetDict.Count(b => b.Key.Length == 3));
            Assert.Equal(150 + 100 + 50, Staked(game));

            // Mistakes: 1000 on a seat is past the balance, a third 50 on seat 3 past the single limit of 100.
            Chip(4);
            Bet("88");
            Assert.Equal(Constants_TC.NOT_ENOUGH_POINTS, Status);
            Chip(1);
            Bet("3");
            Assert.Equal(Constants_TC.MAX_LIMIT_REACHED, Status);
            Assert.Equal(100, game.seatBetDict["3"]);
            Assert.False(game.seatBetDict.ContainsKey("88"));
            Assert.Equal("700", Text("balanceTxt"));
            NoErrors();
        }
    }
}
