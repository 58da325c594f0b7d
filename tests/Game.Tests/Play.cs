using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    /// <summary>
    /// Plays the game as a person does: the Player, started on its own data folder, reads the typed
    /// commands, against the server stand-in started once in this process.
    /// </summary>
    public static class Play
    {
        private static readonly string ServerUrl = "http://127.0.0.1:" + GameServer.Server.Start(0);

        /// <summary>A fresh device: a new, empty data folder.</summary>
        public static string NewDevice()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>What the last run logged (standard error).</summary>
        public static string LastLog { get; private set; }

        /// <summary>Runs the commands on that device and returns what the Player printed.</summary>
        public static string Run(string device, params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            info.ArgumentList.Add(device);
            info.Environment["GAME_SERVER_URL"] = ServerUrl;
            using (Process player = Process.Start(info))
            {
                System.Text.StringBuilder log = new System.Text.StringBuilder();
                player.ErrorDataReceived += (s, e) => { lock (log) { log.AppendLine(e.Data); } };
                player.BeginErrorReadLine();
                player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                player.StandardInput.Close();
                string output = player.StandardOutput.ReadToEnd();
                player.WaitForExit();
                LastLog = log.ToString();
                return output;
            }
        }
    }
}
