// The start program: where Unity would load the first scene from the build settings and run the
// player loop, this registers the layers, assets and scenes with the stand-in engine, loads Splash
// and runs frames of 1/60 s, driven by commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// One frame's step in seconds; every Step call here advances by exactly this, so time only
        /// moves in whole frames.
        /// </summary>
        public const float kFrameTime = 1.0f / 60.0f;
        const int kGroundLayer = 8;
        const int kHubLayer = 9;

        /// <summary>
        /// Set by each scene's build callback before building, so Status names the latest loaded
        /// scene; empty until the first load.
        /// </summary>
        public static string sSceneName = string.Empty;

        /// <summary>Project settings, assets and scenes; the PlayerPrefs are read from inPrefsFolder.</summary>
        public static void Setup(string inPrefsFolder)
        {
            StandIn.Reset();
            StandIn.SetLayerName(kGroundLayer, "Ground");
            StandIn.SetLayerName(kHubLayer, "Hub");
            StandIn.SetPersistentDataPath(inPrefsFolder);
            // One asset serves as the marker for all three groups: when Sound/Sfx already loads,
            // the assets are not added again.
            if (Resources.Load("Sound/Sfx") == null)
            {
                VehicleAssets.Add();
                HubScenes.AddAssets();
                GameScene.AddAssets();
            }
            AddScene("Splash", HubScenes.BuildSplash);
            AddScene("Loader", HubScenes.BuildLoader);
            AddScene("Hub", HubScenes.BuildHub);
            AddScene("Game", GameScene.Build);
        }

        static void AddScene(string inName, Action inBuild)
        {
            // The callback records and prints the name before building, so objects built by
            // inBuild already find sSceneName set.
            StandIn.AddScene(inName, () =>
            {
                sSceneName = inName;
                Console.WriteLine("Scene loaded: " + inName);
                inBuild();
            });
        }

        public static void Wait(float inSeconds)
        {
            // Seconds become whole frames, at least one: 0.5 s is 0.5 / (1/60) = 30 frames, and
            // 0.001 s rounds to 0 and becomes 1.
            int frames = Mathf.Max(1, Mathf.RoundToInt(inSeconds / kFrameTime));
            for (int i = 0; i < frames && !StandIn.isQuitRequested; ++i)
            {
                StandIn.Step(kFrameTime);
            }
        }

        /// <summary>Taps the screen point where the main camera sees the Hub-layer collider of that name.</summary>
        public static bool Click(string inName)
        {
            // Only the first enabled match is tapped; disabled colliders and same-named ones on
            // other layers are passed over.
            foreach (Collider collider in StandIn.FindAll<Collider>())
            {
                if (collider.name == inName && collider.enabled && collider.gameObject.layer == kHubLayer)
                {
                    // The bounds centre goes through the main camera to a screen point; one frame
                    // then runs so the tap is handled before returning.
                    StandIn.Tap(Camera.main.WorldToScreenPoint(collider.bounds.center));
                    StandIn.Step(kFrameTime);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The key goes down in one frame and comes up in the next.</summary>
        public static void Key(KeyCode inKey)
        {
            // Two steps are needed: a key-down edge in the first frame, a key-up edge in the
            // second, so handlers polling either edge see it.
            StandIn.PressKey(inKey);
            StandIn.Step(kFrameTime);
            StandIn.ReleaseKey(inKey);
            StandIn.Step(kFrameTime);
        }

        public static string Status()
        {
            List<string> texts = new List<string>();
            foreach (Text text in StandIn.FindAll<Text>())
            {
                if (text.enabled)
                {
                    texts.Add("\"" + text.text + "\"");
                }
            }
            List<string> stats = new List<string>();
            foreach (KeyValuePair<string, int> pair in StandIn.playerPrefs)
            {
                stats.Add(pair.Key + "=" + pair.Value);
            }
            // The ordinal sort keeps the stats line in a fixed order, so b=1 a=0 always prints as
            // a=0 b=1.
            stats.Sort(StringComparer.Ordinal);
            return "[" + sSceneName + "] texts: " + string.Join(" ", texts) + " | stats: " + string.Join(" ", stats);
        }

        /// <summary>Runs one command line; false once the game has quit.</summary>
        public static bool Run(string inLine)
        {
            // Spaces and tabs split words, empties dropped, so a blank line returns true with no
            // status printed.
            string[] words = inLine.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            bool isKnown = true;
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes 0.5 parse the same whatever the machine's locale.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    // A raw screen tap at x y, followed by one frame to handle it.
                    StandIn.Tap(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                    StandIn.Step(kFrameTime);
                    break;
                case "click":
                    isKnown = Click(words[1]);
                    break;
                case "key":
                    KeyCode key;
                    // The word must name a KeyCode member, matched case-sensitively, such as
                    // Space; any other word skips the key press.
                    isKnown = Enum.TryParse(words[1], out key);
                    if (isKnown)
                    {
                        Key(key);
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    isKnown = false;
                    break;
            }
            if (!isKnown)
            {
                Console.WriteLine("Unknown command or name: " + inLine.Trim());
            }
            Console.WriteLine(Status());
            return !StandIn.isQuitRequested;
        }

        public static void Main(string[] inArgs)
        {
            // First argument, else a racing-game folder under the local application data folder.
            string prefsFolder = inArgs.Length > 0 ? inArgs[0]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "racing-game");
            Setup(prefsFolder);
            StandIn.LoadScene("Splash");
            string line;
            // Commands run until input ends or one returns false; at end of input the game is
            // quit.
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line))
                {
                    return;
                }
            }
            Application.Quit();
        }
    }
}
