// The remembered login that UIManager saves in PlayerPrefs as JSON (userName, passWord saved empty, rememberMe).
namespace Aptitude {
    public class UserLoginDetails {
        public string userName;
        public string passWord;
        public bool rememberMe;

        public UserLoginDetails(string userName, string passWord, bool rememberMe) {
            this.userName = userName;
            this.passWord = passWord;
            this.rememberMe = rememberMe;
        }
    }
}
