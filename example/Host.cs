// Starts the game's clients in one process and feeds them the player's commands (the engine's part).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Host
    {
        /// <summary>
        /// Starts empty, so every client-numbered command fails its range check until Start has
        /// run.
        /// </summary>
        public static World[] Clients { get; private set; } = new World[0];

        /// <summary>Starts a fresh game: levels and prefabs registered, CLIENTS clients in the lobby.</summary>
        public static World[] Start(int clients)
        {
            // World state is reset, and levels and prefabs are registered, before any World is
            // made. Each client's Begin(0) is passed 0, the index at which Levels.Register adds
            // the lobby.
            World.Reset();
            Physics.queriesHitTriggers = false;
            Levels.Register();
            Prefabs.Register();
            // Every client is a separate World in this one process, and Command addresses them by
            // a 1-based number.
            Clients = Enumerable.Range(0, clients).Select(_ => new World()).ToArray();
            foreach (World w in Clients) w.Begin(0);
            return Clients;
        }

        public static void Wait(int frames)
        {
            // frames counts calls to World.StepAll; zero or a negative number runs none.
            for (int i = 0; i < frames; i++) World.StepAll();
        }

        /// <summary>Runs one command line; returns false for a line it does not understand.</summary>
        public static bool Command(string line, TextWriter output)
        {
            // Everything after '#' is dropped, so "1 press E # open door" works and a comment-only
            // line is accepted as doing nothing.
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            // The split gives at most three words: the client number, the verb, and the rest. The
            // rest keeps its inner spaces, so clicked and typed text can contain spaces.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out int frames)) { Wait(frames); return true; }
            // The number must name an existing client: with two clients, "2 screen" picks
            // Clients[1] and "3 screen" is rejected.
            if (words.Length < 2 || !int.TryParse(words[0], out int n) || n < 1 || n > Clients.Length) return false;
            World w = Clients[n - 1];
            string rest = words.Length > 2 ? words[2] : string.Empty;
            string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[1])
            {
                case "screen":
                    output.WriteLine($"--- client {n} screen, frame {Time.frameCount}{(w.quit ? " (quit)" : string.Empty)} ---");
                    foreach (string l in w.screen) output.WriteLine(l);
                    return true;
                case "click" when rest.Length > 0:
                    w.input.Click(rest);
                    return true;
                case "type" when args.Length >= 1 && int.TryParse(args[0], out int field):
                    // The typed text is whatever follows the field number and one space: "1 type 0
                    // my name" gives field 0 and the text "my name".
                    w.input.Type(field, rest.Length > args[0].Length ? rest.Substring(args[0].Length + 1) : string.Empty);
                    return true;
                case "press" when args.Length == 1 && Enum.TryParse(args[0], true, out KeyCode key):
                    // A press is a hold lasting one frame. Key names are matched ignoring case, so
                    // "e" and "E" both give KeyCode.E.
                    w.input.Hold(key, 1);
                    return true;
                case "hold" when args.Length == 2 && Enum.TryParse(args[0], true, out KeyCode held) && int.TryParse(args[1], out int count):
                    w.input.Hold(held, count);
                    return true;
                // The last two arguments are the value and the frame count, and everything before
                // them is the axis name. The value is parsed in the invariant culture, so "0.5"
                // reads the same under any locale.
                case "axis" when args.Length >= 3 && float.TryParse(args[args.Length - 2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value) && int.TryParse(args[args.Length - 1], out int span):
                    // Underscores become spaces, so "1 axis Mouse_X 0.5 10" and "1 axis Mouse X
                    // 0.5 10" both set "Mouse X" to 0.5 for 10 frames.
                    w.input.SetAxis(string.Join(" ", args.Take(args.Length - 2)).Replace('_', ' '), value, span);
                    return true;
            }
            // An unknown verb, or a known one whose guard failed, falls through to false.
            return false;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            // A missing, unparsable, zero or negative count gives 2 clients.
            int clients = args.Length > 0 && int.TryParse(args[0], out int c) && c > 0 ? c : 2;
            Host.Start(clients);
            Console.WriteLine($"{clients} clients started in the lobby. Commands: N click TEXT | N type FIELD TEXT | N press KEY | N hold KEY FRAMES | N axis NAME VALUE FRAMES | wait FRAMES | N screen");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Command(line, Console.Out)) Console.WriteLine("? " + line.Trim());
                // The loop ends at the end of input or once every client has quit.
                if (Host.Clients.All(w => w.quit)) break;
            }
        }
    }
}
