// Stand-in engine (not Unity): time, input, screen, application, logging, saved preferences,
// resources and scene loading, written from Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Time
    {
        internal static float sTime;
        internal static float sDeltaTime;
        internal static float sFixedTime;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time
        {
            get { return sTime; }
        }

        /// <summary>The frame's time times timeScale; the fixed step inside FixedUpdate.</summary>
        public static float deltaTime
        {
            get { return sDeltaTime; }
        }

        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1.0f;

        internal static void Reset()
        {
            sTime = 0.0f;
            sDeltaTime = 0.0f;
            sFixedTime = 0.0f;
            timeScale = 1.0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>Keys and taps come from the host: a key is down the frame it goes down, up the frame it comes up.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> sUp = new HashSet<KeyCode>();
        internal static List<Vector2> sTaps = new List<Vector2>();

        public static bool GetKeyDown(KeyCode inKey)
        {
            return sDown.Contains(inKey);
        }

        public static bool GetKeyUp(KeyCode inKey)
        {
            return sUp.Contains(inKey);
        }

        /// <summary>Each tap reaches the active pointer-down handlers, then the pointer-click ones.</summary>
        internal static void Dispatch()
        {
            foreach (Vector2 tap in sTaps.ToArray())
            {
                PointerEventData data = new PointerEventData(tap);
                // Each tap goes to every active and enabled pointer handler in the world, wherever
                // the tap lands; Unity's event system raycasts and sends the event only to the
                // object under the pointer.
                foreach (MonoBehaviour mb in World.sBehaviours.ToArray())
                {
                    if (mb is IPointerDownHandler && mb.isActiveAndEnabled)
                    {
                        World.Send(mb, "OnPointerDown", data);
                    }
                }
                foreach (MonoBehaviour mb in World.sBehaviours.ToArray())
                {
                    if (mb is IPointerClickHandler && mb.isActiveAndEnabled)
                    {
                        World.Send(mb, "OnPointerClick", data);
                    }
                }
            }
            sTaps.Clear();
        }

        internal static void EndFrame()
        {
            sDown.Clear();
            sUp.Clear();
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The width and height are fixed at 1136 by 640 in this stub, while Unity reports the
            // size of the actual screen or window.
            get { return 1136; }
        }

        public static int height
        {
            get { return 640; }
        }

        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        internal static bool sIsQuitRequested;

        public static int targetFrameRate = -1;

        /// <summary>The game is built for Android; this is never the editor.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static NetworkReachability internetReachability
        {
            // The network is always reported reachable over a local network here, while Unity
            // reports the device's current connection, including NotReachable.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string persistentDataPath { get; internal set; }

        /// <summary>Unity writes the PlayerPrefs to disk on quit.</summary>
        public static void Quit()
        {
            sIsQuitRequested = true;
            PlayerPrefs.Save();
        }

        public static void OpenURL(string inUrl)
        {
            // The address is only logged, while Unity opens it in the device's browser or handler.
            Debug.Log("OpenURL: " + inUrl);
        }
    }

    public static class Debug
    {
        public static void Log(object inMessage)
        {
            Console.WriteLine(inMessage);
        }

        public static void Log(object inMessage, Object inContext)
        {
            // The context object is ignored in this stub, while Unity uses it to select that
            // object in the editor when the message is clicked.
            Log(inMessage);
        }

        public static void LogWarning(object inMessage)
        {
            Console.WriteLine("Warning: " + inMessage);
        }

        public static void LogError(object inMessage)
        {
            Console.WriteLine("Error: " + inMessage);
        }
    }

    /// <summary>Ints kept in memory; Save writes them to a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        const string kFileName = "PlayerPrefs.txt";
        static Dictionary<string, int> sInts = new Dictionary<string, int>();

        public static int GetInt(string inKey, int inDefault = 0)
        {
            int value;
            return sInts.TryGetValue(inKey, out value) ? value : inDefault;
        }

        public static void SetInt(string inKey, int inValue)
        {
            sInts[inKey] = inValue;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in sInts)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, kFileName), lines);
        }

        /// <summary>Forgets what was not saved and reads the saved file back.</summary>
        internal static void Load()
        {
            sInts.Clear();
            string path = Path.Combine(Application.persistentDataPath, kFileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                sInts[parts[0]] = int.Parse(parts[1]);
            }
        }

        internal static IEnumerable<KeyValuePair<string, int>> All()
        {
            return sInts;
        }
    }

    /// <summary>Assets the host registered under paths; prefabs are inert templates outside every scene.</summary>
    public static class Resources
    {
        internal static List<KeyValuePair<string, Object>> sAssets = new List<KeyValuePair<string, Object>>();

        public static Object Load(string inPath)
        {
            foreach (KeyValuePair<string, Object> pair in sAssets)
            {
                if (pair.Key == inPath)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>Every asset at the path or in the folder at the path, subfolders included.</summary>
        public static Object[] LoadAll(string inPath)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> pair in sAssets)
            {
                if (pair.Key == inPath || pair.Key.StartsWith(inPath + "/"))
                {
                    found.Add(pair.Value);
                }
            }
            return found.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string inName)
        {
            World.sPendingScene = inName;
        }
    }
}
