// The start: does Unity's part (settings, servers, bundles, the main scene), then runs frames at wall-clock pace and reads typed commands.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The data folder comes from "--data FOLDER" only when that flag is the first argument
            // and a value follows it. Otherwise the folder is "games-host" under the user's local
            // application data.
            string dataFolder = args.Length > 1 && args[0] == "--data"
                ? args[1]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "games-host");
            Directory.CreateDirectory(dataFolder);
            MainScene.Start(dataFolder);
            Console.WriteLine(Commands.Help);

            // Console.ReadLine blocks, so a separate thread reads the lines and passes them
            // through a concurrent queue. Commands.Run is then called only from the callback given
            // to EngineDriver.RunRealtime, never from the reader thread.
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                // When input ends and ReadLine returns null, a queued "quit" makes Commands.Run
                // call Application.Quit.
                lines.Enqueue("quit");
            });
            // A background thread does not keep the process alive once Main returns.
            reader.IsBackground = true;
            reader.Start();

            EngineDriver.RunRealtime(() =>
            {
                while (lines.TryDequeue(out string line))
                {
                    string output = Commands.Run(line);
                    // Commands with nothing to report return an empty string, so no blank line is
                    // printed for them.
                    if (output != "")
                    {
                        Console.WriteLine(output);
                    }
                }
            });
        }
    }
}
