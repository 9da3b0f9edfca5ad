// The Host's typed commands, one a line:
//   frames N      play N frames
//   show [NAME]   print the hierarchy (all scenes, or under the object NAME)
//   quit          stop
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host {
    public class Commands {
        readonly TextWriter m_out;
        public Commands(TextWriter output) { m_out = output; }

        /// <summary>Runs one command line; false at `quit`.</summary>
        public bool Run(string line) {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            switch (words[0]) {
                case "quit": return false;
                case "frames": Engine.Step(words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1); break;
                case "show": Show.Print(m_out, words.Length > 1 ? line.Trim().Substring(5).Trim() : null); break;
                default: m_out.WriteLine("Unknown command: " + words[0]); break;
            }
            return true;
        }
    }
}
