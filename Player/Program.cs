// The start: a console host that does the engine's part (scenes, frames, input) for the game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        /// <summary>dotnet run --project Player -- [scene] [seconds] [input-file]</summary>
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "opening";
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60f;
            var input = new List<KeyValuePair<float, string>>();
            if (args.Length > 2)
                foreach (string line in File.ReadAllLines(args[2]))
                {
                    string l = line.Trim();
                    if (l.Length == 0 || l.StartsWith("#")) continue;
                    int space = l.IndexOf(' ');
                    input.Add(new KeyValuePair<float, string>(float.Parse(l.Substring(0, space), CultureInfo.InvariantCulture), l.Substring(space + 1)));
                }
            input = input.OrderBy(i => i.Key).ToList();

            Scenes.Register();
            AudioSource.played += Play;
            Engine.Boot(scene);
            int next = 0;
            for (float t = 0f; t < seconds && !Engine.quitRequested; t += Engine.deltaTime)
            {
                while (next < input.Count && input[next].Key <= t) Host.Apply(input[next++].Value);
                Host.Frame();
                Engine.Step();
                ShowTexts();
                ShowLabels();
                Listen();
            }
            Console.WriteLine("Player stopped at " + Time.unscaledTime.ToString("0.0", CultureInfo.InvariantCulture) + " s in scene \"" +
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\", " + Engine.errors.Count + " script error(s)");
            return Engine.errors.Count == 0 ? 0 : 1;
        }

        static readonly Dictionary<UnityEngine.UI.Text, string> shown = new Dictionary<UnityEngine.UI.Text, string>();

        /// <summary>The console's screen: prints each UI text that is showing when it appears or changes.</summary>
        static void ShowTexts()
        {
            foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            {
                if (string.IsNullOrEmpty(text.text) || shown.TryGetValue(text, out string last) && last == text.text) continue;
                shown[text] = text.text;
                Console.WriteLine("[" + text.name + "] " + text.text.Replace("\n", " / "));
            }
        }

        static List<string> drawn = new List<string>();

        /// <summary>The IMGUI texts of this frame's pass (labels, buttons, windows) that the last pass did not show.</summary>
        static void ShowLabels()
        {
            var last = drawn;
            drawn = new List<string>(GUI.labels);
            foreach (string label in drawn)
                if (!last.Remove(label) && !string.IsNullOrEmpty(label)) Console.WriteLine("[GUI] " + label.Replace("\n", " / "));
        }

        static Dictionary<AudioSource, (float volume, float told)> heard = new Dictionary<AudioSource, (float, float)>();

        /// <summary>The console's speaker: each clip a source starts playing, with its volume.</summary>
        static void Play(AudioSource source)
        {
            heard[source] = (source.volume, source.volume);
            Say(source);
        }

        static void Say(AudioSource source)
        {
            Console.WriteLine("♪ " + source.clip.name + " (volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture) + ")");
        }

        /// <summary>Once a frame: a playing source whose volume changed is heard again once the change settles.</summary>
        static void Listen()
        {
            var now = new Dictionary<AudioSource, (float volume, float told)>();
            foreach (var (s, was) in heard)
            {
                if (!s || !s.isPlaying) continue;
                bool settled = s.volume == was.volume && s.volume != was.told;
                now[s] = (s.volume, settled ? s.volume : was.told);
                if (settled) Say(s);
            }
            heard = now;
        }
    }
}
