// The values each game bundle's scene would hold, set on the bundle's placeholder prefab right after it is made.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class SceneData
    {
        // A wheel's slots: slot i holds item i.
        static int[] Slots(int count) => Enumerable.Range(0, count).ToArray();

        // A button that no field references, made under parent on the prefab (so it wakes only in the game made from it).
        static T Add<TLook, T>(Transform parent, string name) where TLook : Component where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            go.AddComponent<TLook>();
            return go.AddComponent<T>();
        }

        // Chip values, random buttons' seat counts, TC1's bonus wheel, the wheels' items and spin, and the row and column buttons
        // "R0".."R9", "C0".."C9" of the double section (on the board) and the triple section (on its tabs).
        public static void TC(GameObject root)
        {
            GameTC game = root.GetComponent<GameTC>();
            int[] chips = { 10, 50, 100, 500, 1000, 5, 20, 200, 2000, 5000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.betChipsController.betChips[i].chipValue = chips[i];
                game.doubleRandomButton[i].GetComponent<RandomButton_TC>().totalButtons = 5 * (i + 1);
                game.tripleRandomButton[i].GetComponent<RandomButton_TC>().totalButtons = 5 * (i + 1);
            }
            game.wheelController.bonusType = WheelController_TC.BonusType.BONUS_2;
            foreach (Wheel_TC wheel in new[] { game.wheelController.outerWheel, game.wheelController.midWheel, game.wheelController.innerWheel })
            {
                wheel.gameItemNumber = Slots(10);
                wheel.randomTime = 2;
                wheel.swNum = 1;
            }
            for (int i = 0; i < 20; i++)
            {
                foreach (GroupBtn_TC.Section section in new[] { GroupBtn_TC.Section.DOUBLE, GroupBtn_TC.Section.TRIPLE })
                {
                    Transform parent = section == GroupBtn_TC.Section.DOUBLE ? root.transform : game.tripleTabManager.transform;
                    GroupBtn_TC group = Add<Button, GroupBtn_TC>(parent, (i < 10 ? "R" : "C") + i % 10);
                    group.section = section;
                    group.rowBtn = i < 10;
                }
            }
        }

        // Chip values and the wheel's items and spin.
        public static void STW(GameObject root)
        {
            GameSTW game = root.GetComponent<GameSTW>();
            int[] chips = { 10, 50, 100, 500, 1000, 2000, 5000, 10000, 20000, 50000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.betChipsController.betChips[i].chipValue = chips[i];
            }
            Wheel_STW wheel = game.wheelController.outerWheel;
            wheel.gameItemNumber = Slots(10);
            wheel.clockwise = true;
            wheel.randomTime = 2;
            wheel.swNum = 1;
        }

        // AB1: chip values, the two random buttons' seat counts, and the row and column buttons "R0".."R9", "C0".."C9".
        public static void SELNENOR(GameObject root)
        {
            GameSELNENOR game = root.GetComponent<GameSELNENOR>();
            int[] chips = { 10, 50, 100, 500, 1000, 5000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.betChipsController.betChips[i].chipValue = chips[i];
            }
            game.doubleRandomButton[0].GetComponent<RandomButton_SELNENOR>().totalButtons = 5;
            game.doubleRandomButton[1].GetComponent<RandomButton_SELNENOR>().totalButtons = 10;
            for (int i = 0; i < 20; i++)
            {
                Add<Button, GroupBtn_SELNENOR>(root.transform, (i < 10 ? "R" : "C") + i % 10).rowBtn = i < 10;
            }
        }

        // Seats "vs" (value 0..2, suit 0..3) on the seat container and their wheel buttons "vsW", the three value groups
        // (rowButton, four seats each) and four suit groups (columnButton, three seats each; row marks a three-seat group),
        // children 0..2 of each seat, group and wheel button (the chip GameJJ makes there is child 3, as their code reads),
        // chip values, and the wheels' items and spin.
        public static void JJ(GameObject root)
        {
            GameJJ game = root.GetComponent<GameJJ>();
            for (int i = 0; i < 12; i++)
            {
                game.betButton[i].name = i / 4 + "" + i % 4;
                game.betButton[i].transform.SetParent(game.betBtnContainer);
                game.wheelBetButton[i].name = game.betButton[i].name + "W";
                game.betButton[i].transform.GetChild(2);
                game.wheelBetButton[i].GetChild(2);
            }
            for (int v = 0; v < 3; v++)
            {
                game.rowButton[v].tab = v;
                game.rowButton[v].ConnectButtons = Enumerable.Range(0, 4).Select(s => v + "" + s).ToArray();
                game.rowButton[v].transform.GetChild(2);
                game.wheelRowButton[v].GetChild(2);
            }
            for (int s = 0; s < 4; s++)
            {
                game.columnButton[s].row = true;
                game.columnButton[s].tab = s;
                game.columnButton[s].ConnectButtons = Enumerable.Range(0, 3).Select(v => v + "" + s).ToArray();
                game.columnButton[s].transform.GetChild(2);
                game.wheelColumnButton[s].GetChild(2);
            }
            int[] chips = { 10, 50, 100, 500, 1000, 2000, 5000, 10000, 20000, 50000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.betChipsController.betChips[i].chipValue = chips[i];
            }
            foreach (Wheel_JJ wheel in new[] { game.wheelController.outerWheel, game.wheelController.innerWheel })
            {
                wheel.gameItemNumber = Slots(10);
                wheel.randomTime = 2;
                wheel.swNum = 1;
            }
        }

        // Seats "vs" (value, suit 0..3), rows (one suit) and columns (one value) with their seats, chip values, the wheels' spin.
        public static void SC(GameObject root)
        {
            SC1.GameSC game = root.GetComponent<SC1.GameSC>();
            for (int i = 0; i < 16; i++)
            {
                game.betButton[i].gameObject.name = i / 4 + "" + i % 4;
            }
            for (int t = 0; t < 4; t++)
            {
                game.rowButton[t].row = true;
                game.rowButton[t].tab = game.columnButton[t].tab = t;
                game.rowButton[t].ConnectButtons = Enumerable.Range(0, 4).Select(v => v + "" + t).ToArray();
                game.columnButton[t].ConnectButtons = Enumerable.Range(0, 4).Select(s => t + "" + s).ToArray();
            }
            int[] chips = { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.betChipsController.betChips[i].chipValue = chips[i];
            }
            foreach (SC1.Wheel_SC wheel in new[] { game.wheelController.outerWheel, game.wheelController.innerWheel })
            {
                wheel.randomTime = 2;
                wheel.swNum = 0.5f;
            }
        }

        // Chip values, the mark "FC" that the history puts into round ids, and the wheels' items and spin: rank i (outer)
        // and suit i (inner) at slot i.
        public static void FC(GameObject root)
        {
            FC1.GameFC game = root.GetComponent<FC1.GameFC>();
            game.gameIDMark = "FC";
            int[] chips = { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.betChipsController.betChips[i].chipValue = chips[i];
            }
            foreach (FC1.Wheel_FC wheel in new[] { game.wheelController.outerWheel, game.wheelController.innerWheel })
            {
                wheel.gameItemNumber = Slots(13);
                wheel.randomTime = 2;
                wheel.swNum = 0.5f;
            }
        }

        // The bet buttons named by their numbers ("37" is 00), chip values, the wheel's pockets on the ball's path
        // (radius 130), Result on its own panel, the group bet spots on the table with the numbers they cover, and the
        // chip places " (n)" of numbers 1..12, 13..24, 25..36 on the left, mid and right containers.
        public static void RT(GameObject root)
        {
            RT1.GameR game = root.GetComponent<RT1.GameR>();
            for (int i = 0; i < game.BetButtons.Length; i++)
            {
                game.BetButtons[i].name = i.ToString();
            }
            Transform[] thirds = { game.leftButtonContainer, game.midButtonContainer, game.rightButtonContainer };
            for (int n = 1; n <= 36; n++)
            {
                new GameObject(" (" + n + ")").transform.SetParent(thirds[(n - 1) / 12]);
            }
            int[] chips = { 10, 50, 100, 500, 1000, 5000 };
            for (int i = 0; i < chips.Length; i++)
            {
                game.selectedChip[i].GetComponent<RT1.HoverButton>().chips = chips[i];
            }
            RT1.WheelR1 wheel = game.wheel.GetComponent<RT1.WheelR1>();
            for (int i = 0; i < wheel.placeHolders.Length; i++)
            {
                double angle = 2 * Math.PI * i / wheel.placeHolders.Length;
                wheel.placeHolders[i].localPosition = new Vector3((float)(130 * Math.Cos(angle)), (float)(130 * Math.Sin(angle)), 0);
            }
            GameObject panel = new GameObject("ResultPanel");
            panel.transform.SetParent(game.transform);
            game.Result.transform.SetParent(panel.transform);

            string[] Numbers(int from, int to, int step = 1) => Enumerable.Range(0, (to - from) / step + 1).Select(i => (from + i * step).ToString()).ToArray();
            var spots = new (string name, RT1.ButtonConnecter.GroupBetType kind, string[] numbers)[]
            {
                ("split", RT1.ButtonConnecter.GroupBetType.Connecter, Numbers(1, 2)),
                ("street", RT1.ButtonConnecter.GroupBetType.Connecter, Numbers(1, 3)),
                ("corner", RT1.ButtonConnecter.GroupBetType.Connecter, new[] { "1", "2", "4", "5" }),
                ("line", RT1.ButtonConnecter.GroupBetType.Connecter, Numbers(1, 6)),
                ("dozen", RT1.ButtonConnecter.GroupBetType.R1, Numbers(1, 12)),
                ("column", RT1.ButtonConnecter.GroupBetType.C1, Numbers(1, 34, 3)),
                ("high", RT1.ButtonConnecter.GroupBetType.SH, Numbers(19, 36)),
                ("red", RT1.ButtonConnecter.GroupBetType.RED, game.redButtonID),
                ("black", RT1.ButtonConnecter.GroupBetType.BLACK, game.blackButtonID),
                ("even", RT1.ButtonConnecter.GroupBetType.EVEN, Numbers(2, 36, 2)),
            };
            foreach (var (name, kind, numbers) in spots)
            {
                RT1.ButtonConnecter spot = Add<Image, RT1.ButtonConnecter>(game.buttonContainer, name);
                spot._groupBetTypes = kind;
                spot.ConnectButtons = numbers;
            }
        }
    }
}
