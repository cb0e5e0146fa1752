// Stand-in game server's rules per game room: the result's form, the seats, their sections and each section's winning seat.
using System;
using System.Linq;

namespace GameServer
{
    internal static class RoomRules
    {
        internal static readonly string[] GameRooms = { "TC1", "TC2", "STW1", "AB1", "JJ1", "SC1", "FC1", "RT1" };

        // TC "472"; STW "7"; AB "47"; JJ value 0-2 + suit 0-3; SC value 0-3 + suit 0-3;
        // FC suit 0-3 + rank 0-12 ("012"); RT "0".."36" or "00".
        internal static string NewResult(string room, Random random)
        {
            switch (room)
            {
                case "TC1":
                case "TC2": return random.Next(1000).ToString("D3");
                case "STW1": return random.Next(10).ToString();
                case "AB1": return random.Next(100).ToString("D2");
                case "JJ1": return random.Next(3) + "" + random.Next(4);
                case "SC1": return random.Next(4) + "" + random.Next(4);
                case "FC1": return random.Next(4) + "" + random.Next(13);
                default:
                    int n = random.Next(38);
                    return n == 37 ? "00" : n.ToString();
            }
        }

        internal static bool IsResult(string room, string result)
        {
            string section;
            int outcomes;
            switch (room)
            {
                case "TC1":
                case "TC2": return Digits(result, 3);
                case "AB1": return Digits(result, 2);
                default: return TrySection(room, result, out section, out outcomes) && result != "37";
            }
        }

        // The section a seat belongs to and that section's number of outcomes (RT1: 36 for its 38 pockets, the table's odds:
        // 35 to 1 and the stake back on one number); false for a seat the room lacks.
        internal static bool TrySection(string room, string seat, out string section, out int outcomes)
        {
            section = "single";
            outcomes = 0;
            if (string.IsNullOrEmpty(seat))
            {
                return false;
            }
            switch (room)
            {
                case "TC1":
                case "TC2":
                    if (!Digits(seat, seat.Length) || seat.Length > 3)
                    {
                        return false;
                    }
                    section = seat.Length == 1 ? "single" : seat.Length == 2 ? "double" : "triple";
                    outcomes = seat.Length == 1 ? 10 : seat.Length == 2 ? 100 : 1000;
                    return true;
                case "STW1":
                    outcomes = 10;
                    return Digits(seat, 1);
                case "AB1":
                    if (Digits(seat, 2))
                    {
                        section = "double";
                        outcomes = 100;
                        return true;
                    }
                    section = seat[0] == 'A' ? "andhar" : "bahar";
                    outcomes = 10;
                    return seat.Length == 2 && (seat[0] == 'A' || seat[0] == 'B') && char.IsDigit(seat[1]);
                case "JJ1":
                    outcomes = 12;
                    return Digits(seat, 2) && seat[0] <= '2' && seat[1] <= '3';
                case "SC1":
                    outcomes = 16;
                    return Digits(seat, 2) && seat[0] <= '3' && seat[1] <= '3';
                case "FC1":
                    outcomes = 52;
                    return seat.Length >= 2 && seat[0] >= '0' && seat[0] <= '3' && Number(seat.Substring(1), 12);
                case "RT1":
                    outcomes = 36;
                    return seat == "00" || Number(seat, 37);
                default:
                    return false;
            }
        }

        // The seat of a section that wins on a result.
        internal static string Winner(string room, string result, string section)
        {
            switch (section)
            {
                case "andhar": return "A" + result[1];
                case "bahar": return "B" + result[0];
                case "single": return room.StartsWith("TC") ? result.Substring(2) : result;
                case "double": return room.StartsWith("TC") ? result.Substring(1) : result;
                default: return result;
            }
        }

        // RT's "00" pocket is the bet button "37": both name the same seat.
        internal static string Same(string room, string seat)
        {
            return room == "RT1" && seat == "37" ? "00" : seat;
        }

        private static bool Digits(string s, int length)
        {
            return s != null && s.Length == length && s.All(char.IsDigit);
        }

        // A plain number 0..max without leading zeros.
        private static bool Number(string s, int max)
        {
            int n;
            return s.All(char.IsDigit) && int.TryParse(s, out n) && n <= max && n.ToString() == s;
        }
    }
}
