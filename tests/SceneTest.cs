// Test helper: builds the host's scene on simulated time in a fresh data folder, and drives and reads it.
using System;
using System.IO;
using Aptitude;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class SceneTest : IDisposable
    {
        protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));
        protected Server server;

        protected SceneTest()
        {
            Directory.CreateDirectory(dataFolder);
        }

        // Starts the host's scene; settings shorten the rounds where a test needs it.
        protected void Start(ServerSettings settings = null)
        {
            server = MainScene.Start(dataFolder, settings);
            EngineDriver.RunSeconds(0.5f);
        }

        protected static UIManager UI => UIManager.Instance;

        protected static GameObject Find(string path)
        {
            GameObject go = EngineDriver.Find(path);
            Assert.True(go != null, "no object " + path);
            return go;
        }

        protected static void Click(string path, bool right = false) => EngineDriver.Click(Find(path), right);

        protected static void Type(string path, string text) => EngineDriver.Type(Find(path), text);

        protected static string TextOf(string path) => Find(path).GetComponent<Text>().text;

        protected static void Until(Func<bool> done, float maxSeconds = 30)
        {
            Assert.True(EngineDriver.RunUntil(done, maxSeconds), "condition not reached");
        }

        // Types the name and password into the login panel's fields and clicks its button.
        protected static void TypeLogin(string user, string password)
        {
            Type("Main Camera/frontPanel/loginPanel/userNameField", user);
            Type("Main Camera/frontPanel/loginPanel/passwordField", password);
            Click("Main Camera/frontPanel/loginPanel/loginButton");
        }

        // Logs in through the login panel and waits for the lobby.
        protected static void Login(string user, string password)
        {
            TypeLogin(user, password);
            Until(() => UI.lobbyState == LobbyState.LOBBY);
            EngineDriver.RunSeconds(0.1f);
        }

        public void Dispose()
        {
            EngineDriver.Reset();
            Directory.Delete(dataFolder, true);
        }
    }
}
