// The vehicle prefabs, Item/Vehicle/<name> for each Vehicles.kNames: one per Vehicles.Type, each on
// its own set of track pieces.
using UnityEngine;

namespace Host
{
    public static class VehicleAssets
    {
        /// <summary>
        /// Parallel arrays read at the same index as Vehicles.kNames, so Car gets kLand, Land, k100
        /// and red, Boat the second entries and Helicopter the third; each needs at least as many
        /// entries as kNames.
        /// </summary>
        static readonly Vehicles.Type[] kTypes = { Vehicles.Type.kLand, Vehicles.Type.kWater, Vehicles.Type.kSky };
        static readonly Vehicles.Section[] kSections = { Vehicles.Section.Land, Vehicles.Section.Water, Vehicles.Section.Sky };
        static readonly Vehicles.Price[] kPrices = { Vehicles.Price.k100, Vehicles.Price.k250, Vehicles.Price.k500 };
        static readonly Color[] kColors = { Color.red, Color.blue, Color.yellow };

        public static void Add()
        {
            for (int i = 0; i < Vehicles.kNames.Length; ++i)
            {
                // A copy per pass: a lambda capturing the loop variable i would share it and see
                // its final value when the prefab is built.
                int index = i;
                StandIn.AddPrefab("Item/Vehicle/" + Vehicles.kNames[i], root =>
                {
                    Vehicle vehicle = root.AddComponent<Vehicle>();
                    vehicle.mType = kTypes[index];
                    vehicle.mSection = kSections[index];
                    // HubUnlock reads this price from the loaded prefab to decide whether the
                    // coins cover an unlock.
                    vehicle.mPrice = kPrices[index];
                    root.AddComponent<VehiclePhysics>();
                    root.AddComponent<VehicleShadow>();
                    root.AddComponent<VehicleSquashAndStretch>();
                    root.AddComponent<VehicleWobble>();
                    root.AddComponent<Rigidbody>().isKinematic = true;

                    // Collider and body are 1 by 1 by 2 boxes raised 0.5, so their base sits at
                    // the root's origin, where the flat shadow lies.
                    Build.BoxCollider("Col", root.transform, new Vector3(0.0f, 0.5f, 0.0f), new Vector3(1.0f, 1.0f, 2.0f), false);
                    Build.BoxModel("Shadow", root.transform, Vector3.zero, new Vector3(1.0f, 0.01f, 2.0f), Color.black);
                    GameObject vis = Build.BoxModel("Vis", root.transform, new Vector3(0.0f, 0.5f, 0.0f), new Vector3(1.0f, 1.0f, 2.0f), kColors[index]);
                    if (kTypes[index] == Vehicles.Type.kSky)
                    {
                        Build.BoxModel("Blade", vis.transform, new Vector3(0.0f, 0.6f, 0.0f), new Vector3(3.0f, 0.05f, 0.2f), Color.grey)
                            .AddComponent<HelicopterBlade>();
                    }
                });
            }
        }
    }
}
