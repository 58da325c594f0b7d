using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Opens the game as Unity opens its scene, then reads one command a line from standard input.
    /// Usage: dotnet run --project Player [-- DATA_DIR]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                EngineHost.PersistentDataPath = Path.GetFullPath(args[0]);
            }
            Session session = new Session(Console.Out);
            session.Open();
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!session.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
