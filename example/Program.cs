// Host code: the console player. Starts the game at "Wait" and reads commands, one a line.
using System;
using System.Globalization;
using UnityEngine;

namespace Example {
    /// <summary>
    /// Drives the game from the console: sets it up and starts it, then reads standard input one
    /// line at a time, splits each line into words and hands them to run, which maps the first word
    /// onto a host call. The loop ends at the end of input, on "quit", or when the host asks to
    /// quit; a failing command prints its message and the loop goes on.
    /// </summary>
    public static class Program {
        const string usage = "commands: frames N | seconds S | click NAME | mouse X Y | mouse down|up|rightdown|rightup | key KEY... | call NAME METHOD [ARG] | load SCENE | texts | quit";

        public static void Main(string[] args) {
            Game.setup();
            Game.start();
            string line;
            while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null) {
                // Splitting with RemoveEmptyEntries turns runs of spaces into single separators,
                // so "frames   3" still gives two words.
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                try {
                    run(words);
                } catch (Exception e) {
                    // Prints the inner exception's message when there is one, so a wrapped error
                    // shows its own cause.
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
        /// </summary>
        static float number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void run(string[] w) {
            switch (w[0]) {
                // The count is parsed as a float and truncated, so "frames 2.7" runs 2 frames.
                case "frames": EngineHost.frames((int)number(w[1])); break;
                case "seconds": EngineHost.seconds(number(w[1])); break;
                case "click": EngineHost.click(w[1]); break;
                case "mouse":
                    if (w.Length == 3) { EngineHost.mouse(number(w[1]), number(w[2])); EngineHost.step(); break; }
                    // The word picks button and state: a "right" prefix gives button 1, otherwise
                    // 0, and an "up" ending releases, e.g. "rightdown" presses button 1.
                    EngineHost.mouseButton(w[1].StartsWith("right") ? 1 : 0, !w[1].EndsWith("up"));
                    EngineHost.step();
                    break;
                case "key": EngineHost.keys(w[1..]); EngineHost.step(); EngineHost.step(); break;
                case "call":
                    // Every word after the method name is joined back with spaces into a single
                    // argument.
                    object result = EngineHost.call(w[1], w[2], w.Length > 3 ? string.Join(" ", w[3..]) : null);
                    if (result != null) Console.WriteLine("= " + result);
                    break;
                case "load": EngineHost.loadScene(string.Join(" ", w[1..])); break;
                case "texts": foreach (string t in EngineHost.texts()) Console.WriteLine(t); break;
                default: Console.WriteLine(usage); break;
            }
        }
    }
}
