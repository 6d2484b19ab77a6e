using UnityEngine;

/// <summary>
/// The Unlock button: the first locked vehicle is bought when the coins cover its price.
/// </summary>
public class HubUnlock : MonoBehaviour
{
    Hub mHub;

    void Awake()
    {
        mHub = GetComponent<Hub>();
        mHub.HandleHitButtonUnlock += OnUnlockButton;
    }

    /// <summary>
    /// Spends the price, saves the vehicle as unlocked and shows it; with too few coins nothing
    /// happens.
    /// </summary>
    void OnUnlockButton()
    {
        for (int i = 0; i < Vehicles.kNames.Length; ++i)
        {
            if (Vehicles.GetIsVehicleUnlocked(i))
            {
                continue;
            }

            GameObject prefab = Resources.Load("Item/Vehicle/" + Vehicles.kNames[i]) as GameObject;
            int price = (int)prefab.GetComponent<Vehicle>().mPrice;
            int coins = 0;
            mHub.RequestCoinCount(ref coins);

            if (coins >= price)
            {
                mHub.FireSpendCoins(price);
                NoStats.Instance().GetBoolStat("IsVehicleUnlocked" + Vehicles.kNames[i]).SetStat(true, true);
                mHub.FireShowNewVehicle();
            }
            return;
        }
    }
}
