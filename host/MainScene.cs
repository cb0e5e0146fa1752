// The main scene as the host builds it: settings, the game server stand-in, the asset bundles and the "Main Camera".
using System;
using System.Collections.Generic;
using Aptitude;
using AssetBundles;
using GameServer;
using UnityEngine;

namespace Host
{
    public static class MainScene
    {
        public const string Version = "1.0";
        public const string Identifier = "com.example.games";
        public const string ProductName = "Games";

        // The game component, the length table and the scene data (SceneData.cs) of each bundle's placeholder prefab.
        public static readonly Dictionary<string, (Type game, Dictionary<string, int> lengths, Action<GameObject> sceneData)> Bundles =
            new Dictionary<string, (Type, Dictionary<string, int>, Action<GameObject>)>
            {
                { "tc1", (typeof(GameTC), new Dictionary<string, int>(), SceneData.TC) },
                { "stw1", (typeof(GameSTW), new Dictionary<string, int>(), SceneData.STW) },
                { "jj1", (typeof(GameJJ), new Dictionary<string, int>
                {
                    { "GameJJ.betButton", 12 }, { "GameJJ.wheelBetButton", 12 }, { "GameJJ.rowButton", 3 },
                    { "GameJJ.wheelRowButton", 3 }, { "GameJJ.columnButton", 4 }, { "GameJJ.wheelColumnButton", 4 },
                }, SceneData.JJ) },
                { "selnenor1", (typeof(GameSELNENOR), new Dictionary<string, int> { { "BetChipController_SELNENOR.betChips", 6 }, { "GameSELNENOR.doubleRandomButton", 2 } }, SceneData.SELNENOR) },
                { "sc1", (typeof(SC1.GameSC), new Dictionary<string, int> { { "GameSC.betButton", 16 }, { "GameSC.rowButton", 4 }, { "GameSC.columnButton", 4 }, { "GameSC.randButton", 4 } }, SceneData.SC) },
                { "fc1", (typeof(FC1.GameFC), new Dictionary<string, int> { { "randButton", 4 }, { "CardSuiteI", 4 }, { "betButtonSuites", 4 }, { "Wheel_FC.gameItemNumber", 13 }, { "Wheel_FC.prize", 13 } }, SceneData.FC) },
                { "rt1", (typeof(RT1.GameR), new Dictionary<string, int> { { "BetButtons", 38 }, { "placeHolders", 38 }, { "numberClips", 38 }, { "gamePlayHis", 10 }, { "gameItemNumber", 38 }, { "prize", 38 }, { "selectedChip", 6 } }, SceneData.RT) },
            };

        // Resets the engine, sets the application settings, starts and registers the server,
        // registers the bundles and builds the main scene. Returns the server.
        public static Server Start(string dataFolder, ServerSettings settings = null)
        {
            EngineDriver.Reset();
            Application.Configure(Version, Identifier, ProductName, dataFolder);
            Server server = new Server(settings);
            server.Register();
            foreach (var bundle in Bundles)
            {
                AssetBundleManager.Register(bundle.Key, bundle.Value.game, bundle.Value.lengths, bundle.Value.sceneData);
            }
            Build();
            return server;
        }

        // "Main Camera" with GameController, SFSConnect, AssetBundleLoader and UIManager, filled with placeholders.
        public static GameObject Build()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.SetActive(false);
            Component[] components =
            {
                camera.AddComponent<GameController>(),
                camera.AddComponent<SFSConnect>(),
                camera.AddComponent<AssetBundleLoader>(),
                camera.AddComponent<UIManager>(),
            };
            foreach (Component component in components)
            {
                Placeholders.Fill(component);
            }
            // As in the scene, the login and lobby panels lie on the front panel, which hides them in a game.
            UIManager ui = camera.GetComponent<UIManager>();
            ui.loginPanel.transform.SetParent(ui.frontPanel.transform);
            ui.lobbyPanel.transform.SetParent(ui.frontPanel.transform);
            // The password panel's own component, and the popups that a scene starts hidden.
            Placeholders.Fill(ui.passwordChangePanel.AddComponent<PasswordChangePanel>());
            ui.passwordChangePanel.SetActive(false);
            ui.exitPopup.gameObject.SetActive(false);
            // The update panel's build name, which the scene sets.
            ui.updatePanel.appName = Application.productName + ".apk";
            camera.SetActive(true);
            return camera;
        }
    }
}
