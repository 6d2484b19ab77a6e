// The Game scene and the section, item and player assets it uses: what Unity's scene and prefab
// files would hold, in the plainest form that gives every script the objects and names it looks up.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// AddAssets registers every section, item and player prefab with StandIn, and Build creates
    /// the Game scene objects. The constants below fix the road geometry the section prefabs are
    /// laid out on.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// A straight piece runs 24 along Z, and fractions along it map linearly, so 0.5 is z 12.
        /// </summary>
        const float kLength = 24.0f;
        /// <summary>
        /// The radius of a turn's middle line; each turn is a quarter circle of this radius.
        /// </summary>
        const float kRadius = 16.0f;
        /// <summary>
        /// The road spans x -3.75 to 3.75, 7.5 wide.
        /// </summary>
        const float kHalfWidth = 3.75f;
        /// <summary>
        /// Lane offsets to the right of the middle, all within the half width.
        /// </summary>
        static readonly float[] kLanes = { -2.5f, 0.0f, 2.5f };
        /// <summary>
        /// Box size for items that span the road: the full 7.5 width, 2 tall and 1 deep.
        /// </summary>
        static readonly Vector3 kWide = new Vector3(2.0f * kHalfWidth, 2.0f, 1.0f);

        public static void AddAssets()
        {
            // Each Section enum name gets its own folder of seven pieces, for example
            // Section/<name>/Straight, all built the same way.
            foreach (string set in Enum.GetNames(typeof(Vehicles.Section)))
            {
                string folder = "Section/" + set + "/";
                AddPiece(folder + "Start", 0, piece =>
                {
                    Locator("VehicleSpawn", piece, 0, 0.15f, ItemLocator.Type.kVehicle, 1.0f, false);
                    Locator("RaceCows", piece, 0, 0.5f, ItemLocator.Type.kDefault, 1.0f, false);
                });
                AddPiece(folder + "Finish", 0, piece => Locator("Finish", piece, 0, 0.5f, ItemLocator.Type.kDefault, 1.0f, false));
                AddPiece(folder + "Fuel", 0, piece => Locator("Fuel", piece, 0, 0.5f, ItemLocator.Type.kDefault, 1.0f, true));
                AddPiece(folder + "Straight", 0, piece =>
                {
                    // On the 24-long straight, these fractions put the Racer, the two coins, the
                    // Block and the Clock at z 2.4, 6, 10.8, 15.6 and 20.4.
                    Locator("Racer", piece, 0, 0.1f, ItemLocator.Type.kDefault, 0.25f, true);
                    Locator("Coin", piece, 0, 0.25f, ItemLocator.Type.kDefault, 1.0f, true);
                    Locator("Coin", piece, 0, 0.45f, ItemLocator.Type.kDefault, 0.8f, true);
                    Locator("Block", piece, 0, 0.65f, ItemLocator.Type.kDefault, 0.5f, true);
                    Locator("Clock", piece, 0, 0.85f, ItemLocator.Type.kDefault, 0.2f, true);
                });
                AddPiece(folder + "Bridge", 0, piece =>
                {
                    // LaneOff and LaneOn span the road near each end, with the in-lane coins
                    // between them.
                    Locator("LaneOff", piece, 0, 0.05f, ItemLocator.Type.kDefault, 1.0f, false);
                    Locator("Coin", piece, 0, 0.35f, ItemLocator.Type.kDefault, 1.0f, true);
                    Locator("Coin", piece, 0, 0.65f, ItemLocator.Type.kDefault, 1.0f, true);
                    Locator("LaneOn", piece, 0, 0.95f, ItemLocator.Type.kDefault, 1.0f, false);
                });
                for (int turn = -1; turn <= 1; turn += 2)
                {
                    // A per-pass copy is needed because the lambda runs later, when StandIn builds
                    // the prefab. A for loop variable is shared across passes, so without the copy
                    // the lambda would read the value left after the loop ended.
                    int pieceTurn = turn;
                    AddPiece(folder + (turn < 0 ? "Left" : "Right"), turn, piece =>
                    {
                        // On a turn, fraction 0.05 is 4.5 degrees into the quarter circle.
                        Locator("Drift", piece, pieceTurn, 0.05f, ItemLocator.Type.kDrift, 1.0f, false);
                        Locator("Coin", piece, pieceTurn, 0.5f, ItemLocator.Type.kDefault, 1.0f, true);
                    });
                }
            }

            StandIn.AddPrefab("Item/Coin", root =>
            {
                Item item = AddItem(root, Vector3.one, Color.yellow);
                item.mCoins = 1;
                item.mIsDeactivateOnHit = true;
                item.mIsRandomRotateNon90 = true;
                item.mSpinSpeed = 180.0f;
                // Find succeeds because AddItem has just created the "Vis" child.
                item.mSpinTransforms = new Transform[] { root.transform.Find("Vis") };
            });
            StandIn.AddPrefab("Item/Fuel", root =>
            {
                Item item = AddItem(root, Vector3.one, Color.green);
                item.mIsVehicleFuel = true;
                item.mIsDeactivateOnHit = true;
            });
            StandIn.AddPrefab("Item/Finish", root => AddItem(root, kWide, Color.white).mIsVehicleFinish = true);
            StandIn.AddPrefab("Item/Block", root =>
            {
                Item item = AddItem(root, new Vector3(1.5f, 1.5f, 1.5f), Color.grey);
                item.mIsVehicleDeath = true;
                item.mIsRandomRotate = true;
                Transform vis = root.transform.Find("Vis");
                item.mShuffleTransforms = new Transform[3];
                for (int i = 0; i < 3; ++i)
                {
                    // The parts sit under Vis at x -0.5, 0 and 0.5 and local height 1, with Vis
                    // itself centred 0.75 up.
                    item.mShuffleTransforms[i] = Host.Build.BoxModel("Part" + i, vis, new Vector3(i * 0.5f - 0.5f, 1.0f, 0.0f), new Vector3(0.3f, 0.3f, 0.3f), Color.white).transform;
                }
                item.mRandomMaterials = new Material[] { Host.Build.Colour(Color.grey), Host.Build.Colour(Color.red), Host.Build.Colour(Color.black) };
                // The renderer is the one on Vis, which BoxModel gave a MeshRenderer.
                item.mRandomMaterialRenderer = vis.GetComponent<MeshRenderer>();
            });
            StandIn.AddPrefab("Item/Drift", root =>
            {
                // No script reads mIsVehicleSpin; it marks the item that sets the vehicle sliding.
                Item item = AddItem(root, kWide, Color.cyan);
                item.mIsVehicleDrift = true;
                item.mIsVehicleSpin = true;
                item.mIsDeactivateOnHit = true;
            });
            StandIn.AddPrefab("Item/Clock", root =>
            {
                Item item = AddItem(root, Vector3.one, Color.blue);
                item.mIsVehicleTime = true;
                item.mIsDeactivateOnHit = true;
            });
            StandIn.AddPrefab("Item/LaneOff", root => AddItem(root, kWide, Color.red).mIsVehicleLaneOff = true);
            StandIn.AddPrefab("Item/LaneOn", root => AddItem(root, kWide, Color.green).mIsVehicleLaneOn = true);
            StandIn.AddPrefab("Item/RaceCows", root =>
            {
                root.AddComponent<RaceCowStart>();
                // This trigger has no centre offset, so it sits half below the ground, unlike the
                // boxes that AddItem raises.
                BoxCollider start = root.AddComponent<BoxCollider>();
                start.size = kWide;
                start.isTrigger = true;
                for (int i = 0; i < 5; ++i)
                {
                    // Even-numbered cows go left and odd-numbered ones right, each 1 further out:
                    // x -4.75, 5.75, -6.75, 7.75 and -8.75, all beyond the road edge at 3.75.
                    float side = i % 2 == 0 ? -1.0f : 1.0f;
                    Host.Build.BoxModel("Cow" + i, root.transform, new Vector3(side * (kHalfWidth + 1.0f + i), 0.5f, 0.0f), new Vector3(0.8f, 1.0f, 1.6f), Color.white)
                        .AddComponent<RaceCow>();
                }
            });
            StandIn.AddPrefab("Item/Racer", root =>
            {
                AddItem(root, new Vector3(1.2f, 1.0f, 2.0f), Color.magenta).mIsVehicleDeath = true;
                // A Racer is a deadly Item with StockRacer on the same object.
                root.AddComponent<StockRacer>();
            });
            StandIn.AddPrefab("Player/DeathCoin", root =>
            {
                root.AddComponent<Rigidbody>();
                root.AddComponent<SphereCollider>().radius = 0.2f;
                Host.Build.BoxModel("Vis", root.transform, Vector3.zero, new Vector3(0.4f, 0.4f, 0.1f), Color.yellow);
            });
        }

        /// <summary>
        /// The local point at fraction inT along a piece, inX to the right of its middle: a straight
        /// (inTurn 0) runs along +Z, a turn is a quarter circle to the left (-1) or right (1).
        /// </summary>
        static Vector3 Point(int inTurn, float inX, float inT)
        {
            if (inTurn == 0)
            {
                return new Vector3(inX, 0.0f, kLength * inT);
            }
            // The angle runs 0 to 90 degrees over inT, around a centre kRadius to the side at (16
            // inTurn, 0, 0). Offsets toward the inside of the turn therefore get a smaller radius.
            float angle = inT * Mathf.PI * 0.5f;
            float radius = kRadius - inTurn * inX;
            // At inT 0 this gives (inX, 0, 0), the same start as a straight. On a right turn the
            // middle line ends at (16, 0, 16) heading +X, and lane 2.5 ends at (16, 0, 13.5).
            return new Vector3(inTurn * (kRadius - radius * Mathf.Cos(angle)), 0.0f, radius * Mathf.Sin(angle));
        }

        static NoLine Line(string inName, Transform inParent, int inTurn, float inX)
        {
            NoLine line = Host.Build.Make(inName, inParent, typeof(NoLine)).GetComponent<NoLine>();
            // A straight needs only its two ends. A turn gets six segments, which makes seven
            // points 15 degrees apart.
            int segments = inTurn == 0 ? 1 : 6;
            for (int i = 0; i <= segments; ++i)
            {
                // The points are children named 0, 1, ... in order along the line, and the <=
                // includes the end point at inT 1.
                Host.Build.Make(i.ToString(), line.transform, Point(inTurn, inX, (float)i / segments));
            }
            return line;
        }

        static void AddPiece(string inPath, int inTurn, Action<Transform> inAddLocators)
        {
            StandIn.AddPrefab(inPath, root =>
            {
                Section section = root.AddComponent<Section>();
                // The sign of inTurn picks the direction: -1 is left, 1 is right and 0 is neutral.
                section.mDir = inTurn < 0 ? Section.Dir.kLeft : inTurn > 0 ? Section.Dir.kRight : Section.Dir.kNeutral;
                root.AddComponent<SectionLines>();
                root.AddComponent<SectionItems>();
                root.AddComponent<SectionDeactivate>();

                SubSection lines = Host.Build.Make("Lines", root.transform, typeof(SubSection)).GetComponent<SubSection>();
                lines.mCameraLine = Line("Camera", lines.transform, inTurn, 0.0f);
                lines.mLaneLines = new NoLine[kLanes.Length];
                for (int i = 0; i < kLanes.Length; ++i)
                {
                    lines.mLaneLines[i] = Line("Lane" + i, lines.transform, inTurn, kLanes[i]);
                }

                // Marks the end of the middle line, turned 90 degrees per turn step so its +Z
                // follows the road out. That is +X after a right turn, -X after a left one, and
                // unchanged on a straight.
                Host.Build.Make("Connect", root.transform, Point(inTurn, 0.0f, 1.0f)).transform.localRotation = Quaternion.Euler(0.0f, 90.0f * inTurn, 0.0f);

                // A turn's ground covers the square from its start to its end, and no further.
                float side = inTurn == 0 ? 2.0f * kHalfWidth : kRadius + kHalfWidth;
                // A straight's ground is 7.5 by 24, centred at z 12. A turn's ground is 19.75
                // square, centred at x 6.125 × inTurn and z 9.875, so a right turn covers x -3.75
                // to 16 and z 0 to 19.75.
                float length = inTurn == 0 ? kLength : kRadius + kHalfWidth;
                Vector3 center = new Vector3(inTurn * (kRadius - kHalfWidth) * 0.5f, -0.5f, length * 0.5f);
                // A centre y of -0.5 with height 1 puts the top face at y 0, the height Point
                // gives the road.
                Host.Build.BoxCollider("Ground", root.transform, center, new Vector3(side, 1.0f, length), false).gameObject.layer = LayerMask.NameToLayer("Ground");

                // Locators are added last, after the Lines, Connect and Ground children exist.
                inAddLocators(root.transform);
            });
        }

        /// <summary>A locator for the named item at fraction inT along the piece: across the road, or in a random lane.</summary>
        static void Locator(string inName, Transform inPiece, int inTurn, float inT, ItemLocator.Type inType, float inProbability, bool inIsInLane)
        {
            ItemLocator locator = Host.Build.Make(inName, inPiece, Point(inTurn, 0.0f, inT), typeof(ItemLocator)).GetComponent<ItemLocator>();
            // A yaw of 90 × inTurn × inT follows the curve's heading at that fraction, for example
            // 45 degrees halfway through a right turn. The locator's X therefore points across the
            // road.
            locator.transform.localRotation = Quaternion.Euler(0.0f, 90.0f * inTurn * inT, 0.0f);
            locator.mType = inType;
            locator.mProbability = inProbability;
            if (inIsInLane)
            {
                locator.mRandomTransforms = new Transform[kLanes.Length];
                for (int i = 0; i < kLanes.Length; ++i)
                {
                    // On a turn, offsets along the locator's X are radial, so each lane child
                    // lands exactly on its lane's circle.
                    locator.mRandomTransforms[i] = Host.Build.Make("Lane" + i, locator.transform, new Vector3(kLanes[i], 0.0f, 0.0f)).transform;
                }
            }
        }

        /// <summary>An item with a trigger box of that size standing on the ground, and a box "Vis" to show it.</summary>
        static Item AddItem(GameObject inRoot, Vector3 inSize, Color inColor)
        {
            // Centring at half the height puts the box on the ground, from y 0 to inSize.y. The
            // Vis box uses the same centre and size, so it shows the trigger exactly.
            Vector3 center = new Vector3(0.0f, inSize.y * 0.5f, 0.0f);
            BoxCollider box = inRoot.AddComponent<BoxCollider>();
            box.center = center;
            box.size = inSize;
            box.isTrigger = true;
            Host.Build.BoxModel("Vis", inRoot.transform, center, inSize, inColor);
            return inRoot.AddComponent<Item>();
        }

        static ParticleSystem Particles(string inName, Transform inParent)
        {
            return Host.Build.Make(inName, inParent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }

        static Material Tint(Color inColor)
        {
            Material material = Host.Build.Colour(inColor);
            // Sets _TintColor as well as the main colour, both to inColor.
            material.SetColor("_TintColor", inColor);
            return material;
        }

        public static void Build()
        {
            Host.Build.Make("Game", null, typeof(Game), typeof(GameScore), typeof(GameCountdown), typeof(GameQuit));

            GameObject player = Host.Build.Make("Player", null, typeof(Player), typeof(PlayerInput), typeof(PlayerPhysics),
                typeof(PlayerFuel), typeof(PlayerHealth), typeof(PlayerCoins), typeof(PlayerDrift), typeof(PlayerTimeSlow),
                typeof(PlayerTrail), typeof(PlayerVehicle), typeof(Rigidbody), typeof(BoxCollider));
            // A kinematic Rigidbody lets Unity report contacts between the player's trigger box
            // and the item triggers from AddItem, which carry no Rigidbody, without physics moving
            // the player.
            player.GetComponent<Rigidbody>().isKinematic = true;
            BoxCollider box = player.GetComponent<BoxCollider>();
            // Raising the default 1-unit box by 0.5 makes it rest on the ground.
            box.center = new Vector3(0.0f, 0.5f, 0.0f);
            box.isTrigger = true;
            Host.Build.Make("Trail", player.transform, typeof(TrailRenderer));
            player.GetComponent<PlayerCoins>().mCoinParticles = Particles("CoinParticles", player.transform);
            player.GetComponent<PlayerTimeSlow>().mParticleSystem = Particles("TimeParticles", player.transform);
            PlayerDrift drift = player.GetComponent<PlayerDrift>();
            drift.mPointMaterials = new Material[9];
            for (int i = 0; i < 9; ++i)
            {
                // Nine steps from white to red: i / 8 gives 0 at i 0, 0.5 at i 4 and 1 at i 8.
                drift.mPointMaterials[i] = Host.Build.Colour(Color.Lerp(Color.white, Color.red, i / 8.0f));
            }
            drift.mPointParticles = Particles("PointParticles", player.transform);
            drift.mPointParticleRenderer = drift.mPointParticles.gameObject.AddComponent<ParticleSystemRenderer>();
            drift.mBoostParticles = Particles("BoostParticles", player.transform);
            drift.mDriftParticls = Particles("DriftParticles", player.transform);
            PlayerTrail trail = player.GetComponent<PlayerTrail>();
            trail.mBoostMat = Tint(Color.cyan);
            trail.mDriftMat = Tint(Color.magenta);

            Host.Build.Make("Track", null, typeof(Track), typeof(TrackBuilder));
            // The pool's resource path matches the Item/ prefix that AddAssets registers the item
            // prefabs under.
            Host.Build.Make("ItemPool", null, typeof(NoPool)).GetComponent<NoPool>().mResourcePath = "Item";

            // The track zigzags forward and to the left, so the rig looks that way, from above.
            GameObject rig = Host.Build.Make("Camera", null, typeof(GameCamera), typeof(GameCameraColor), typeof(GameCameraZoom), typeof(GameCameraFollow));
            rig.transform.rotation = Quaternion.Euler(0.0f, -45.0f, 0.0f);
            // The camera sits 20 up and 20 back under Base, and pitched 45 degrees it looks
            // straight at the rig's origin.
            GameObject camera = Host.Build.Make("Camera", Host.Build.Make("Base", rig.transform).transform, new Vector3(0.0f, 20.0f, -20.0f), typeof(Camera));
            camera.transform.localRotation = Quaternion.Euler(45.0f, 0.0f, 0.0f);
            // The MainCamera tag is what Camera.main looks for.
            camera.tag = "MainCamera";
            Host.Build.Make("Background", camera.transform, new Vector3(0.0f, 0.0f, 50.0f), typeof(SpriteRenderer));

            GameObject hud = Host.Build.Make("Hud", null, typeof(Hud), typeof(HudTutorial), typeof(HudScore), typeof(HudMessage),
                typeof(HudHeart), typeof(HudFuel), typeof(HudPlayerInput));
            Transform canvas = Host.Build.Ui("Canvas", hud.transform).transform;
            Transform tutorial = Host.Build.Ui("Tutorial", canvas).transform;
            Host.Build.Ui("Left", tutorial, typeof(Image));
            Host.Build.Ui("Right", tutorial, typeof(Image));
            Host.Build.Ui("ScoreText", canvas, typeof(Text));
            Host.Build.Ui("MessageText", canvas, typeof(Text));
            Transform heart = Host.Build.Ui("Heart", canvas).transform;
            // HudHeart is fetched from the Hud object so the buttons below can call its handlers.
            HudHeart hudHeart = hud.GetComponent<HudHeart>();
            Host.Build.Ui("YesButton", heart, typeof(Button)).GetComponent<Button>().onClick.AddListener(hudHeart.OnButtonYes);
            Host.Build.Ui("NoButton", heart, typeof(Button)).GetComponent<Button>().onClick.AddListener(hudHeart.OnButtonNo);
            Host.Build.Ui("Text", heart, typeof(Text)).GetComponent<Text>().text = "Continue?";
            Host.Build.Ui("Fuel", canvas);
            Host.Build.Ui("TapButton", canvas, typeof(NoButtonEvents));
        }
    }
}
