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
            Console.WriteLine("ready: step N | tap <path> | hold <path> <frames> | type <path> <text> | press <x> <y> | move <x> <y> | release | screen | quit");
            for (string line; (line = input.ReadLine()) != null;)
                if (!Execute(line)) return;
            Boot.Stop();
        }

        /// <summary>One typed command; false after quit. An exception a handler throws is logged as the engine logs one, and the run goes on.</summary>
        public static bool Execute(string line)
        {
            var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            try
            {
                switch (w[0])
                {
                    case "step": Engine.Step(w.Length > 1 ? int.Parse(w[1]) : 1); break;
                    case "tap": Ui.Tap(w[1]); Engine.Step(); break;
                    case "hold": Ui.Hold(w[1], int.Parse(w[2])); break;
                    case "drag": Ui.Drag(w[1], w[2]); Engine.Step(); break;
                    case "type": Ui.Type(w[1], w.Length > 2 ? w[2] : ""); Engine.Step(); break;
                    case "press": Finger(TouchPhase.Began, w); break;
                    case "move": Finger(TouchPhase.Moved, w); break;
                    case "release": Finger(TouchPhase.Ended, w); break;
                    case "screen": Console.Write(Ui.Describe()); break;
                    case "quit": Boot.Stop(); return false;
                    default: Console.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return true;
        }

        static Vector2 s_FingerPos;

        /// <summary>The one finger, fed to the engine's Input for the next frame; release lifts it where it is.</summary>
        static void Finger(TouchPhase phase, string[] w)
        {
            if (phase != TouchPhase.Ended)
            {
                var xy = (w[1] + " " + (w.Length > 2 ? w[2] : "")).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                s_FingerPos = new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            Input.SetTouches(new Touch { fingerId = 0, position = s_FingerPos, phase = phase });
        }
    }
}
