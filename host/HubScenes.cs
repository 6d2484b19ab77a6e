// The Splash, Loader and Hub scenes and the assets they use: what Unity's scene and prefab files
// would hold, in the plainest form that gives every script the objects and names it looks up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Host
{
    public static class HubScenes
    {
        /// <summary>
        /// Parallel arrays: index i pairs a product id with its coin value, for example
        /// coins.medium with 750. The loop in BuildSplash walks the ids, so both arrays need the
        /// same length.
        /// </summary>
        static readonly string[] kCoinPackIds = { "coins.small", "coins.medium", "coins.large", "coins.huge" };
        static readonly int[] kCoinPackValues = { 250, 750, 2000, 5000 };

        // The Hub-layer buttons, in front of the hub camera at both of its positions.
        static readonly string[] kButtonNames =
        {
            "Coins0Button", "Coins1Button", "Coins2Button", "Coins3Button", "Coins4Button",
            "Play", "Music", "Leaderboard", "More", "Share", "UnlockButton", "NoAdsButton", "RestoreButton"
        };
        /// <summary>
        /// One position per name in kButtonNames, in the same order, 13 of each; Play, for example,
        /// is at (0, -1). BuildHub indexes both arrays up to the names' length.
        /// </summary>
        static readonly Vector2[] kButtonPositions =
        {
            new Vector2(-5.0f, 1.5f), new Vector2(-3.0f, 1.5f), new Vector2(-1.0f, 1.5f), new Vector2(1.0f, 1.5f), new Vector2(3.0f, 1.5f),
            new Vector2(0.0f, -1.0f), new Vector2(7.0f, 3.5f), new Vector2(-5.0f, -3.5f), new Vector2(-3.0f, -3.5f), new Vector2(-1.0f, -3.5f),
            new Vector2(3.0f, -3.5f), new Vector2(5.0f, -3.5f), new Vector2(7.0f, -3.5f)
        };
        /// <summary>
        /// A shared Z for the buttons, Amount and Score, which puts them in one plane.
        /// </summary>
        const float kButtonDepth = 30.0f;

        public static void AddAssets()
        {
            StandIn.AddAsset("Sound/Sfx", new AudioMixer("SfxVolume"));
            AddDigits("Hub/Coin", false);
            AddDigits("Hub/Score", true);
            // Only the Score digits get kinematic Rigidbodies.
            AddDigits("Hub/Vehicle", false);
        }

        static void AddDigits(string inPath, bool inIsBody)
        {
            StandIn.AddPrefab(inPath, root =>
            {
                // Ten boxes named 0 to 9, all at the prefab's origin.
                for (int i = 0; i < 10; ++i)
                {
                    GameObject digit = Build.BoxModel(i.ToString(), root.transform, Vector3.zero, new Vector3(0.6f, 1.0f, 0.2f), Color.white);
                    if (inIsBody)
                    {
                        digit.AddComponent<Rigidbody>().isKinematic = true;
                    }
                }
            });
        }

        /// <summary>One child per letter of the word, in a row.</summary>
        static Transform[] Letters(Transform inParent, string inWord)
        {
            Transform[] letters = new Transform[inWord.Length];
            for (int i = 0; i < inWord.Length; ++i)
            {
                // x = i - length / 2 spaces the letters 1 apart, so SPLASH runs from -3 to 2 and
                // LOADING from -3.5 to 2.5. The array keeps their order, so SPLASH's two S
                // children stay distinct in it.
                letters[i] = Build.BoxModel(inWord[i].ToString(), inParent, new Vector3(i - inWord.Length * 0.5f, 0.0f, 0.0f), new Vector3(0.8f, 1.0f, 0.2f), Color.white).transform;
            }
            return letters;
        }

        public static void BuildSplash()
        {
            GameObject splash = Build.Make("Splash", null, typeof(Splash));
            splash.GetComponent<Splash>().mLetterTransforms = Letters(splash.transform, "SPLASH");

            GameObject music = Build.Make("Music", null, typeof(Music));
            Build.AudioChildren(music.transform, "Track0", "Track1", "Track2");

            GameObject sound = Build.Make("NoSound", null, typeof(NoSound));
            Build.AudioChildren(sound.transform, "Button", "Coin", "CoinsBanked", "Countdown", "CountdownGo", "Crash", "Drift",
                "Engine", "Finish", "Fuel", "Point", "TimeBrake", "Turn");

            // StorePurchase's Awake uses NoStore.sInstance, so the store is made first.
            NoStore store = Build.Make("NoStore", null, typeof(NoStore)).GetComponent<NoStore>();
            // The four coin packs come first, then noads, the only entry marked non-consumable.
            store.mProductInfos = new List<ProductInfo>();
            for (int i = 0; i < kCoinPackIds.Length; ++i)
            {
                store.mProductInfos.Add(new ProductInfo { mProductId = kCoinPackIds[i], mValue = kCoinPackValues[i] });
            }
            store.mProductInfos.Add(new ProductInfo { mProductId = "noads", mIsConsumable = false });
            Build.Make("StorePurchase", null, typeof(StorePurchase));
            Build.Make("NoAdsChartboost", null, typeof(NoAdsChartboost));
            Build.Make("NoGameCenter", null, typeof(NoGameCenter));
            Build.Make("NoShare", null, typeof(NoShare));
        }

        public static void BuildLoader()
        {
            GameObject loader = Build.Make("Loader", null, typeof(Loader));
            loader.GetComponent<Loader>().mLetterTransforms = Letters(loader.transform, "LOADING");
        }

        public static void BuildHub()
        {
            // Hub first: the other scripts look it up in their Awake.
            GameObject hub = Build.Make("Hub", null, typeof(Hub), typeof(HubButtons), typeof(HubNumbers), typeof(HubPurchase),
                typeof(HubUnlock), typeof(HubScore), typeof(HubTraffic), typeof(HubTutorial), typeof(HubUnlockTutorial),
                typeof(HubNewVehicle), typeof(GameQuit));
            Transform root = hub.transform;

            // HubScore moves "Camera" between (0, 0, 22.5) and (2.075, 0, 5.5); the camera looks along +Z.
            GameObject camera = Build.Make("Camera", Build.Make("Root", Build.Make("Camera", root).transform).transform, typeof(Camera));
            camera.tag = "MainCamera";

            GameObject canvas = Build.Ui("Canvas", root);
            Build.Ui("Button", canvas.transform, typeof(NoButtonEvents));

            Transform coins = Build.Make("Coins", root).transform;
            Build.Make("CoinParticles", coins, typeof(ParticleSystem));
            // Amount at (-6, 3.5) sits at the top left, beside Coins0Button at (-5, 1.5).
            Build.Make("Amount", coins, new Vector3(-6.0f, 3.5f, kButtonDepth));

            Transform highscore = Build.Make("Highscore", root).transform;
            Build.Make("NumberDeathPS", highscore, typeof(ParticleSystem));
            Build.Make("Score", highscore, new Vector3(-2.0f, 0.0f, kButtonDepth));

            // Traffic drives forward (+Z of each spawn), so the spawns face along +X or -X and the
            // vehicles leave through x beyond 25.
            Transform traffic = Build.Make("Traffic", root).transform;
            // Yaw 90 turns +Z into +X, so this spawn at x -24 drives right. SpawnWater at x 24
            // with yaw -90 drives left, and SpawnSky repeats this spawn's direction at height 4.5.
            Build.Make("Spawn", traffic, new Vector3(-24.0f, -2.5f, 40.0f)).transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
            Build.Make("SpawnWater", traffic, new Vector3(24.0f, -4.5f, 40.0f)).transform.rotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
            Build.Make("SpawnSky", traffic, new Vector3(-24.0f, 4.5f, 40.0f)).transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);

            // Depth 29 puts the tutorial 1 nearer the camera than the buttons.
            Build.Make("Tutorial", root, new Vector3(2.0f, -1.0f, kButtonDepth - 1.0f), typeof(SpriteRenderer));

            Transform newVehicle = Build.Ui("Panel", Build.Ui("Canvas", Build.Make("NewVehicle", root).transform).transform).transform;
            Build.Ui("Text", newVehicle, typeof(Text)).GetComponent<Text>().text = "New vehicle unlocked";

            Transform panel = Build.Ui("Panel", Build.Ui("Canvas", Build.Make("UnlockTutorial", root).transform).transform).transform;
            Build.Ui("Text", panel, typeof(Text)).GetComponent<Text>().text = "Spend coins to unlock vehicles and tracks";
            // Page p of each group gets p + 1 images named 0 to p, so Cars0 has one, Cars2 has
            // three, and there are twelve in all.
            string[] groups = { "Cars", "Tracks" };
            foreach (string group in groups)
            {
                for (int page = 0; page < 3; ++page)
                {
                    Transform pageTransform = Build.Ui(group + page, panel).transform;
                    for (int i = 0; i <= page; ++i)
                    {
                        Build.Ui(i.ToString(), pageTransform, typeof(Image));
                    }
                }
            }

            int hubLayer = LayerMask.NameToLayer("Hub");
            for (int i = 0; i < kButtonNames.Length; ++i)
            {
                Vector3 position = new Vector3(kButtonPositions[i].x, kButtonPositions[i].y, kButtonDepth);
                // A solid 1-unit box on the Hub layer for each button name.
                Build.BoxCollider(kButtonNames[i], root, position, new Vector3(1.0f, 1.0f, 1.0f), false).gameObject.layer = hubLayer;
            }
            HubButtons buttons = hub.GetComponent<HubButtons>();
            // A short blip: 0 at time 0, up to 0.2 at 0.1, and back to 0 at 0.2.
            buttons.mCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.1f, 0.2f), new Keyframe(0.2f, 0.0f));
            // Finds the Music button box made in the loop above, so this lookup has to come after
            // that loop. On and Off become children of that box.
            Transform music = root.FindChild("Music");
            buttons.mMusicOn = Build.Make("On", music).gameObject;
            buttons.mMusicOff = Build.Make("Off", music).gameObject;
        }
    }
}
