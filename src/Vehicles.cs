/// <summary>
/// The vehicles: their prefabs are under Item/Vehicle/, one per Type, and each drives on one set of
/// track pieces.
/// </summary>
public static class Vehicles
{
  public enum Type
  {
    kLand,
    kWater,
    kSky
  }

  /// <summary>
  /// One value per set of track pieces, named after its folder under Section/.
  /// </summary>
  public enum Section
  {
    Land,
    Water,
    Sky
  }

  /// <summary>
  /// Unlock prices, valued in coins.
  /// </summary>
  public enum Price
  {
    k100 = 100,
    k250 = 250,
    k500 = 500
  }

  public static readonly string[] kNames = { "Car", "Boat", "Helicopter" };

  public static int sStartVehicleIndex = 0;

  /// <summary>
  /// The start vehicle is always unlocked; the others once the hub has saved them as unlocked.
  /// </summary>
  public static bool GetIsVehicleUnlocked(int inIndex)
  {
    return inIndex == sStartVehicleIndex
      || NoStats.Instance().GetBoolStat("IsVehicleUnlocked" + kNames[inIndex]).value;
  }
}
