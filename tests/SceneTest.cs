// Test helper: builds the host's scene on simulated time in a fresh data folder, and drives and reads it.
using System;
using System.IO;
using System.Linq;
using Aptitude;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.Networking;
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

        // Logs in, clicks the lobby's button of room and waits until the game (its root component T) is made and ready.
        protected static T EnterRoom<T>(string user, string password, string room, Func<T, bool> ready) where T : Component
        {
            Login(user, password);
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/" + room);
            T game = null;
            Until(() => (game = UnityEngine.Object.FindObjectOfType<T>()) != null && ready(game));
            return game;
        }

        // Opens the calendar on its date label, as the scene's date button does, goes months from the month shown and
        // clicks the day's item.
        protected static void PickDay(CalendarController calendar, int months, int day)
        {
            calendar.ShowCalendar(calendar._currentDate);
            for (; months < 0; months++)
            {
                calendar.MonthPrev();
            }
            for (; months > 0; months--)
            {
                calendar.MonthNext();
            }
            calendar._dateItems.First(d => d.activeSelf && d.GetComponentInChildren<Text>().text == day.ToString())
                .GetComponent<CalendarDateItem>().OnDateItemClick();
        }

        // Clicks the paths with every web request failing, runs a little for the answers and puts the transport back.
        protected static void ClickWithRequestsFailing(params string[] paths)
        {
            Func<string, WebAnswer> transport = WebTransport.Handler;
            WebTransport.Handler = url => new WebAnswer { error = "500 Internal Server Error" };
            foreach (string path in paths)
            {
                Click(path);
            }
            EngineDriver.RunSeconds(0.2f);
            WebTransport.Handler = transport;
        }

        // No exception was caught from game code.
        protected static void NoErrors() => Assert.True(EngineDriver.Errors.Count == 0, string.Join("\n", EngineDriver.Errors));

        public void Dispose()
        {
            EngineDriver.Reset();
            Directory.Delete(dataFolder, true);
        }
    }
}
