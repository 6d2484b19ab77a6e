// The Splash, Loader and Hub scenes and the assets they use, as scenes.md describes them.
using UnityEngine;

namespace Host
{
    public static class HubScenes
    {
        public static void AddAssets()
        {
        }

        public static void BuildSplash()
        {
        }

        public static void BuildLoader()
        {
        }

        public static void BuildHub()
        {
        }
    }
}
