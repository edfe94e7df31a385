// Stand-in for the Unity player: the executable that reads one command a line from standard input.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main()
        {
            Host.Start();
            string line;
            while (!EngineHost.Quitting && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                try { Host.Run(line); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
                Console.Out.Flush();
            }
            if (!EngineHost.Quitting) Host.Run("quit");
            Console.Out.Flush();
            Environment.Exit(0);   // a script's foreground thread must not keep the player alive
            return 0;
        }
    }
}
