// The lobby's jobs, run through the host's scene on simulated time.
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LobbyTests : SceneTest
    {
        [Fact]
        public void RememberMeIsSavedAndRestoredAcrossARestart()
        {
            Start();
            UI.loginPanel.userNameField.text = "alice";
            UI.loginPanel.passwordField.text = "alice123";
            UI.rememberMe = true;
            UI.SaveUserDetails();

            Start();
            Assert.Equal("alice", UI.loginPanel.userNameField.text);
            Assert.Equal("alice123", UI.loginPanel.passwordField.text);
            Assert.True(UI.loginPanel.rememberToggle.isOn);
        }
    }
}
