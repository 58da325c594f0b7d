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
                player.ErrorDataReceived += (s, e) => { };
                player.BeginErrorReadLine();
                player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                player.StandardInput.Close();
                string output = player.StandardOutput.ReadToEnd();
                player.WaitForExit();
                return output;
            }
        }
    }
}
