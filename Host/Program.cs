using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>Starts the game and runs the frame loop from typed commands (stdin, or the file named first).</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Boot.Start();
            Engine.Step();
            Console.WriteLine("ready: step N | tap <path> | type <path> <text> | screen | quit");
            for (string line; (line = input.ReadLine()) != null;)
            {
                var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                try
                {
                    switch (w[0])
                    {
                        case "step": Engine.Step(w.Length > 1 ? int.Parse(w[1]) : 1); break;
                        case "tap": Ui.Tap(w[1]); Engine.Step(); break;
                        case "type": Ui.Type(w[1], w.Length > 2 ? w[2] : ""); Engine.Step(); break;
                        case "screen": Console.Write(Ui.Describe()); break;
                        case "quit": Boot.Stop(); return;
                        default: Console.WriteLine("unknown command: " + w[0]); break;
                    }
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine(e.Message);
                }
            }
            Boot.Stop();
        }
    }
}
