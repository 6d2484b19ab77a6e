// The Game scene and the section, item and player assets it uses, as scenes.md describes them.
using UnityEngine;

namespace Host
{
    public static class GameScene
    {
        public static void AddAssets()
        {
        }

        public static void Build()
        {
        }
    }
}
