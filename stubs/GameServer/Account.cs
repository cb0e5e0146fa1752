// Stand-in game server's account: name, password, balance and assigned rooms, read from the accounts file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    internal class Account
    {
        internal string Name;
        internal string Password;
        internal int Balance;
        internal List<string> Rooms;

        internal static Dictionary<string, Account> Load(string path)
        {
            Dictionary<string, Account> accounts = new Dictionary<string, Account>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3 || parts[0].StartsWith("#"))
                {
                    continue;
                }
                accounts[parts[0]] = new Account
                {
                    Name = parts[0],
                    Password = parts[1],
                    Balance = int.Parse(parts[2]),
                    Rooms = parts.Length > 3 ? parts[3].Split(',').ToList() : new List<string>()
                };
            }
            return accounts;
        }
    }
}
