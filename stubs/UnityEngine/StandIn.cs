// Stand-in engine (not Unity): the calls the host makes where Unity would use its scene files, its
// project settings and its player loop. The engine is one world: tests that run it run one at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>Set once Application.Quit was called.</summary>
        public static bool isQuitRequested
        {
            get { return Application.sIsQuitRequested; }
        }

        public static void AddScene(string inName, Action inBuild)
        {
            World.sScenes[inName] = inBuild;
        }

        public static void AddAsset(string inPath, Object inAsset)
        {
            inAsset.name = inPath.Substring(inPath.LastIndexOf('/') + 1);
            Resources.sAssets.Add(new KeyValuePair<string, Object>(inPath, inAsset));
        }

        /// <summary>Builds a prefab: an inert template that never wakes or updates.</summary>
        public static GameObject AddPrefab(string inPath, Action<GameObject> inBuild)
        {
            World.sIsBuildingAsset = true;
            try
            {
                GameObject prefab = new GameObject();
                AddAsset(inPath, prefab);
                inBuild(prefab);
                return prefab;
            }
            finally
            {
                World.sIsBuildingAsset = false;
            }
        }

        public static void SetLayerName(int inLayer, string inName)
        {
            LayerMask.sNames[inLayer] = inName;
        }

        /// <summary>Names the PlayerPrefs folder and reads what was saved there.</summary>
        public static void SetPersistentDataPath(string inPath)
        {
            Application.persistentDataPath = inPath;
            PlayerPrefs.Load();
        }

        public static IEnumerable<KeyValuePair<string, int>> playerPrefs
        {
            get { return PlayerPrefs.All(); }
        }

        /// <summary>Every component of the type on active scene objects, in the order they were made.</summary>
        public static List<T> FindAll<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in World.sObjects)
            {
                if (go.mIsLive)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found;
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string inName)
        {
            World.LoadSceneNow(inName);
        }

        public static void Step(float inDeltaTime = 1.0f / 60.0f)
        {
            World.RunFrame(inDeltaTime);
        }

        public static void PressKey(KeyCode inKey)
        {
            Input.sDown.Add(inKey);
        }

        public static void ReleaseKey(KeyCode inKey)
        {
            Input.sUp.Add(inKey);
        }

        /// <summary>A tap at a screen position, delivered in the next frame.</summary>
        public static void Tap(Vector2 inScreenPosition)
        {
            Input.sTaps.Add(inScreenPosition);
        }

        /// <summary>Starts afresh: every object is destroyed, time and input start again.</summary>
        public static void Reset()
        {
            World.Reset();
            Application.sIsQuitRequested = false;
        }
    }
}
