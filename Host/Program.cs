// The start: plays Unity's part. Registers the scene builders, loads the scene named by the first
// argument, then reads typed commands (see Commands) until `quit` or the end of input.
using System;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Scenes.RegisterAll();
            Engine.LoadScene(args.Length > 0 ? args[0] : "");
            var commands = new Commands(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
                if (!commands.Run(line)) break;
            }
            return 0;
        }
    }
}
