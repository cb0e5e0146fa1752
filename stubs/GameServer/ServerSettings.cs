// Stand-in game server settings: minimum client version, round lengths, bet limits and the accounts file.
using System.IO;

namespace GameServer
{
    public class ServerSettings
    {
        // A login whose game_version is below this (compared part by part, "1.10" > "1.9") fails with 204.
        public string MinVersion = "1.0";
        // Seconds of a round's betting countdown (the `sec` of reset).
        public float BettingSeconds = 60;
        // `stop_betting` goes out this many seconds before the countdown ends.
        public float StopBettingBefore = 3;
        // Seconds from `lucky` to `reset`.
        public float ResultSeconds = 10;
        // The per-seat limits sent in init and reset (the client checks them).
        public int SingleBetLimit = 1000;
        public int DoubleBetLimit = 1000;
        public int TripleBetLimit = 1000;
        // Lines of "name password balance rooms"; default: accounts.txt beside the assembly.
        public string AccountsFile = DefaultAccountsFile();

        private static string DefaultAccountsFile()
        {
            string dir = Path.GetDirectoryName(typeof(ServerSettings).Assembly.Location) ?? ".";
            string inFolder = Path.Combine(dir, "GameServer", "accounts.txt");
            return File.Exists(inFolder) ? inFolder : Path.Combine(dir, "accounts.txt");
        }
    }
}
