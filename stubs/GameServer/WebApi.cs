// Stand-in for the game's admin web API and build downloads: answers WWW/UnityWebRequest URLs from the recorded rounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.Networking;

namespace GameServer
{
    internal static class WebApi
    {
        // Any host is accepted: only the path and the query are read.
        internal static WebAnswer Answer(string url, IEnumerable<RoundRecord> records)
        {
            string rest = url ?? "";
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                int slash = rest.IndexOf('/', scheme + 3);
                rest = slash >= 0 ? rest.Substring(slash) : "/";
            }
            int mark = rest.IndexOf('?');
            string path = "/" + (mark >= 0 ? rest.Substring(0, mark) : rest).TrimStart('/');
            Dictionary<string, string> query = Query(mark >= 0 ? rest.Substring(mark + 1) : "");

            DateTime from, to;
            string user;
            query.TryGetValue("username", out user);
            bool dated = Day(query, "fromDate", out from) & Day(query, "toDate", out to);
            List<RoundRecord> mine = records.Where(r => r.User == user && r.Time.Date >= from && r.Time.Date <= to).ToList();

            if (path == "/Admin/api/gameHistory.php" && dated)
            {
                string game;
                query.TryGetValue("gameName", out game);
                List<RoundRecord> rounds = mine.Where(r => r.GameName == game).OrderByDescending(r => r.Time).ToList();
                return Json(new
                {
                    totalCount = rounds.Count,
                    data = rounds.Select(r => new
                    {
                        playedChips = r.Played,
                        winChips = r.Win,
                        gameId = r.RoundId,
                        bonusSpinVal = r.Bonus,
                        luckyNo = r.Result,
                        bets = r.Bets.Where(b => !b.IsGroup).Select(b => new { seatNo = b.Seats[0], chips = b.Chips, prize = b.Prize }),
                        groupBets = r.Bets.Where(b => b.IsGroup).Select(b => new { group = b.Group ?? "", seatNo = string.Join(",", b.Seats), chips = b.Chips, prize = b.Prize })
                    })
                });
            }
            if (path == "/Admin/api/playerGames.php" && dated)
            {
                int played = mine.Sum(r => r.Played);
                int won = mine.Sum(r => r.Win);
                return Json(new
                {
                    playedChips = played,
                    winChips = won,
                    claimedChips = won,
                    unClaimedChips = 0,
                    stokezPoints = played - won,
                    ntp = 0
                });
            }
            if (path.StartsWith("/Builds/", StringComparison.Ordinal) && path.Length > "/Builds/".Length)
            {
                // Every build name gets the same short fixed body, not the file of a real build.
                return new WebAnswer { data = Encoding.ASCII.GetBytes("BUILD\n") };
            }
            return new WebAnswer { error = "404 Not Found" };
        }

        private static WebAnswer Json(object value)
        {
            return new WebAnswer { data = JsonSerializer.SerializeToUtf8Bytes(value) };
        }

        private static Dictionary<string, string> Query(string query)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq >= 0 ? pair.Substring(0, eq) : pair;
                values[Unescape(key)] = eq >= 0 ? Unescape(pair.Substring(eq + 1)) : "";
            }
            return values;
        }

        private static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        // A date as the info panels send it: milliseconds from 1970-01-01 to a local date (and time), taken as a whole day.
        private static bool Day(Dictionary<string, string> query, string key, out DateTime day)
        {
            string text;
            double ms;
            day = DateTime.MinValue;
            if (!query.TryGetValue(key, out text) || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out ms))
            {
                return false;
            }
            day = new DateTime(1970, 1, 1).AddMilliseconds(ms).Date;
            return true;
        }
    }
}
