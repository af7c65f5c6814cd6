// The example host (the engine's part): starts the game on the engine stand-in, loads the first
// scene, then reads typed commands from standard input (see Commands) until quit or end of input.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main()
        {
            Scenes.RegisterAll();
            Host.Boot("logo_intro");
            Host.RunFrames(5);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
                if (!Commands.Execute(line, Console.Out)) break;
            Host.SendQuit();
            return 0;
        }
    }
}
