// The rules the framework classes rest on, each through the real class on the stand-in engine.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
  /// <summary>
  /// Each call gives a path under the temp folder that no other call shares, since the Guid in "N"
  /// form is 32 hex digits. Nothing here creates the folder.
  /// </summary>
  static string NewFolder()
  {
    return Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
  }

  /// <summary>
  /// A fresh world with a new, empty PlayerPrefs folder, whose path it returns.
  /// </summary>
  static string NewWorld()
  {
    // The path is set after the reset and points at a folder no earlier test used, so stats start
    // as on a new install.
    StandIn.Reset();
    string folder = NewFolder();
    StandIn.SetPersistentDataPath(folder);
    return folder;
  }

  static void AssertNear(Vector3 inExpected, Vector3 inActual)
  {
    // Passes while the two points lie within 1e-4 of each other; the message prints both, so a
    // failure shows the miss.
    Assert.True(Vector3.Distance(inExpected, inActual) < 1e-4f, "expected " + inExpected + ", got " + inActual);
  }

  [Fact]
  public void LinePointRidesALineOfThreePointsInWorldSpace()
  {
    NewWorld();
    NoLine line = new GameObject("Line", typeof(NoLine)).GetComponent<NoLine>();
    // The points are placed under the line first and the line is moved to x 10 after, so line
    // points are read in world space: the first is (10, 0, 0), and the length is 3 along z plus 4
    // along x, which is 7.
    Host.Build.Make("0", line.transform, new Vector3(0.0f, 0.0f, 0.0f));
    Host.Build.Make("1", line.transform, new Vector3(0.0f, 0.0f, 3.0f));
    Host.Build.Make("2", line.transform, new Vector3(4.0f, 0.0f, 3.0f));
    line.transform.position = new Vector3(10.0f, 0.0f, 0.0f);

    NoLinePoint point = new GameObject("Point", typeof(NoLinePoint)).GetComponent<NoLinePoint>();
    point.mIsOrientToLine = true;
    point.line = line;
    Assert.Equal(7.0f, line.distance, 4);
    AssertNear(new Vector3(10.0f, 0.0f, 0.0f), point.transform.position);

    // Two units along stays on the first segment, at (10, 0, 2), facing +z.
    point.TranslateAlongLine(2.0f);
    AssertNear(new Vector3(10.0f, 0.0f, 2.0f), point.transform.position);
    AssertNear(Vector3.forward, point.transform.forward);

    // Three more make five, two past the corner at three, so the second segment gives (12, 0, 3),
    // facing +x.
    point.TranslateAlongLine(3.0f);
    AssertNear(new Vector3(12.0f, 0.0f, 3.0f), point.pos);
    AssertNear(Vector3.right, point.transform.forward);

    // A step past the end stops at the length, 7, on the last point (14, 0, 3), rather than
    // running on.
    point.TranslateAlongLine(100.0f);
    Assert.True(point.isAtEnd);
    Assert.Equal(line.distance, point.distance);
    AssertNear(new Vector3(14.0f, 0.0f, 3.0f), point.transform.position);

    // Reset puts the point back at distance zero, on the first point, and clears the end flag.
    point.Reset();
    Assert.False(point.isAtEnd);
    AssertNear(line.firstPoint, point.transform.position);

    // Smoothed, the corner faces halfway between its two segments.
    point.mIsOrientSmoothed = true;
    // Three units lands exactly on the corner, where +z and +x average to (1, 0, 1) normalized.
    point.TranslateAlongLine(3.0f);
    AssertNear(new Vector3(1.0f, 0.0f, 1.0f).normalized, point.transform.forward);

    float along;
    // (12, 0, 5) is nearest the second segment at (12, 0, 3), which lies 3 plus 2 along the line,
    // so 5; (9, 0, 1) is nearest the first segment at (10, 0, 1), 1 along.
    AssertNear(new Vector3(12.0f, 0.0f, 3.0f), NoLine.GetClosestPoint(line, new Vector3(12.0f, 0.0f, 5.0f), out along));
    Assert.Equal(5.0f, along, 4);
    AssertNear(new Vector3(10.0f, 0.0f, 1.0f), NoLine.GetClosestPoint(line, new Vector3(9.0f, 0.0f, 1.0f), out along));
    Assert.Equal(1.0f, along, 4);
  }

  [Fact]
  public void PoolHandsBackReusesAndGrowsInstancesAtTheSceneRoot()
  {
    NewWorld();
    // The prefabs can still be loadable from an earlier run of this test in the process, so they
    // are added only when missing.
    if (Resources.Load("TestPool/Coin") == null)
    {
      StandIn.AddPrefab("TestPool/Coin", prefab => Host.Build.Make("Vis", prefab.transform));
      // Fuel sits one folder deeper, yet GetPrefabNames lists it by its bare name, after Coin.
      StandIn.AddPrefab("TestPool/Sub/Fuel", prefab => { });
    }
    GameObject parent = new GameObject("Parent");
    NoPool pool = Host.Build.Make("Pool", parent.transform, typeof(NoPool)).GetComponent<NoPool>();
    pool.Init("TestPool");
    Assert.Equal(new List<string> { "Coin", "Fuel" }, pool.GetPrefabNames());

    // With true the pool makes an instance when none is free; it comes back inactive and at the
    // scene root, not under the pool or Parent, with the prefab's Vis child.
    GameObject first = pool.GetGameObject("Coin", true);
    Assert.False(first.activeSelf);
    Assert.Null(first.transform.parent);
    Assert.NotNull(first.transform.FindChild("Vis"));

    GameObject second = pool.GetGameObject("Coin", true);
    Assert.NotSame(first, second);
    // The first coin is inactive yet still handed out, so with false and no returned instance the
    // pool gives null instead of growing.
    Assert.Null(pool.GetGameObject("Coin", false));

    first.SetActive(true);
    // ReturnToPool deactivates the instance and makes it the one the next no-grow request gets.
    first.GetComponent<NoPoolInstance>().ReturnToPool();
    Assert.False(first.activeSelf);
    Assert.Same(first, pool.GetGameObject("Coin", false));
    Assert.NotNull(pool.GetGameObject("Fuel", true));
  }

  [Fact]
  public void StatsStartAsANewInstallAndKeepOnlyWhatWasSaved()
  {
    string folder = NewWorld();
    NoStats stats = NoStats.Instance();
    // A new install reads music and ads on, no first game played and zero coins.
    Assert.True(stats.GetBoolStat("IsMusic").value);
    Assert.True(stats.GetBoolStat("IsAds").value);
    Assert.False(stats.GetBoolStat("IsFirstGamePlayed").value);
    Assert.Equal(0, stats.GetIntStat("Coins").value);

    // True as the second argument writes the value to disk; HighScore is set without it, so it is
    // held in memory only.
    stats.GetIntStat("Coins").SetStat(42, true);
    stats.GetBoolStat("IsAds").SetStat(false, true);
    stats.GetIntStat("HighScore").SetStat(7);
    Assert.Equal(7, stats.GetIntStat("HighScore").value);

    // Setting the same folder again rereads what was saved: coins and ads keep their saved values,
    // the bool is stored as the int 0, and the unsaved high score falls back to 0.
    StandIn.SetPersistentDataPath(folder);
    Assert.Equal(42, stats.GetIntStat("Coins").value);
    Assert.False(stats.GetBoolStat("IsAds").value);
    Assert.Equal(0, PlayerPrefs.GetInt("IsAds", 1));
    Assert.Equal(0, stats.GetIntStat("HighScore").value);
  }

  [Fact]
  public void StartVehicleIsAlwaysUnlockedAndAnotherOnceSaved()
  {
    string folder = NewWorld();
    // The start vehicle counts as unlocked with nothing saved.
    Assert.True(Vehicles.GetIsVehicleUnlocked(Vehicles.sStartVehicleIndex));
    Assert.False(Vehicles.GetIsVehicleUnlocked(1));

    // Unlocking vehicle 1 is a saved bool named "IsVehicleUnlocked" plus its kNames entry; after a
    // reread it is unlocked, and vehicle 2 still is not.
    NoStats.Instance().GetBoolStat("IsVehicleUnlocked" + Vehicles.kNames[1]).SetStat(true, true);
    StandIn.SetPersistentDataPath(folder);
    Assert.True(Vehicles.GetIsVehicleUnlocked(1));
    Assert.False(Vehicles.GetIsVehicleUnlocked(2));
  }

  [Fact]
  public void EasesStartAndEndOnTheirValuesAndBerpOvershoots()
  {
    // Each ease must give 2 at t 0 and 5 at t 1.
    Func<float, float, float, float>[] eases = { NoMathFx.Sinerp, NoMathFx.Coserp, NoMathFx.Berp };
    foreach (Func<float, float, float, float> ease in eases)
    {
      Assert.Equal(2.0f, ease(2.0f, 5.0f, 0.0f), 4);
      Assert.Equal(5.0f, ease(2.0f, 5.0f, 1.0f), 4);
    }
    // Halfway, linear would give 3.5: Sinerp is ahead of it and Coserp behind.
    Assert.True(NoMathFx.Sinerp(2.0f, 5.0f, 0.5f) > 3.5f);
    Assert.True(NoMathFx.Coserp(2.0f, 5.0f, 0.5f) < 3.5f);

    // Berp, sampled every 0.05, must rise more than 0.05 above the end value 5 somewhere, which is
    // an overshoot.
    float highest = 0.0f;
    for (float t = 0.0f; t <= 1.0f; t += 0.05f)
    {
      highest = Mathf.Max(highest, NoMathFx.Berp(2.0f, 5.0f, t));
    }
    Assert.True(highest > 5.05f);
  }

  [Fact]
  public void OrthoSizeKeepsTheWidthAndShakeEndsOnItsBase()
  {
    NewWorld();
    // Width is 2 × size × aspect: at 16:9 and size 5 that is about 17.78, so at 4:3 the size must
    // grow to 5 × (16/9) / (4/3), about 6.67.
    float size = NoUtil.GetOrthoCamSizeForConstantWidth(16.0f / 9.0f, 5.0f, 4.0f / 3.0f);
    Assert.Equal(2.0f * 5.0f * 16.0f / 9.0f, 2.0f * size * 4.0f / 3.0f, 4);

    GameObject parent = new GameObject("Parent");
    // The parent sits at x 100 so local and world positions differ, which tells Space.Self from
    // Space.World.
    parent.transform.position = new Vector3(100.0f, 0.0f, 0.0f);
    Transform shaken = Host.Build.Make("Shaken", parent.transform).transform;
    Vector3 basePos = new Vector3(1.0f, 2.0f, 3.0f);
    // Seeding makes the random offset repeat from run to run.
    UnityEngine.Random.InitState(1);

    // With the fourth argument 0, the offset from base is nonzero and stays within 0.5 on each
    // axis.
    NoUtil.Shake(0.5f, 0.5f, 0.5f, 0.0f, shaken, basePos, Space.Self);
    Vector3 offset = shaken.localPosition - basePos;
    Assert.True(offset.magnitude > 0.0f);
    Assert.True(Mathf.Abs(offset.x) <= 0.5f && Mathf.Abs(offset.y) <= 0.5f && Mathf.Abs(offset.z) <= 0.5f);

    // With 1 the shake lands exactly on base: in local space for Self, and in world space for
    // World, which goes through the parent and so is compared within tolerance.
    NoUtil.Shake(0.5f, 0.5f, 0.5f, 1.0f, shaken, basePos, Space.Self);
    Assert.True(shaken.localPosition.Equals(basePos));
    NoUtil.Shake(0.5f, 0.5f, 0.5f, 1.0f, shaken, basePos, Space.World);
    AssertNear(basePos, shaken.position);
  }

  [Fact]
  public void InputKeyFiresOnTheFrameTheKeyGoesDownAndComesUp()
  {
    NewWorld();
    int downs = 0;
    int ups = 0;
    NoInputKey.Instance().AddEvent(KeyCode.Escape, NoInputKey.Type.kDown, () => downs++);
    NoInputKey.Instance().AddEvent(KeyCode.Escape, NoInputKey.Type.kUp, () => ups++);

    // LeftArrow fires nothing for Escape, and Escape held over two steps counts one down and no
    // up.
    StandIn.PressKey(KeyCode.LeftArrow);
    StandIn.Step();
    StandIn.PressKey(KeyCode.Escape);
    StandIn.Step();
    StandIn.Step();
    Assert.Equal(1, downs);
    Assert.Equal(0, ups);

    // Releasing fires the up handler once, on that step, and no further down.
    StandIn.ReleaseKey(KeyCode.Escape);
    StandIn.Step();
    Assert.Equal(1, downs);
    Assert.Equal(1, ups);
  }

  [Fact]
  public void SoundPlaysPitchesAndStopsByNameAndTheFirstInstanceIsKept()
  {
    NewWorld();
    GameObject go = new GameObject("NoSound");
    // The Coin and Crash audio children exist before NoSound is added.
    Host.Build.AudioChildren(go.transform, "Coin", "Crash");
    NoSound sound = go.AddComponent<NoSound>();
    AudioSource coin = go.transform.FindChild("Coin").GetComponent<AudioSource>();
    AudioSource crash = go.transform.FindChild("Crash").GetComponent<AudioSource>();

    // Play without a pitch leaves 1.0; with one, it sets that pitch.
    NoSound.sInstance.Play("Coin");
    NoSound.sInstance.Play("Crash", 1.5f);
    Assert.True(coin.isPlaying);
    Assert.True(crash.isPlaying);
    Assert.Equal(1.0f, coin.pitch);
    Assert.Equal(1.5f, crash.pitch);

    // Pitch and Stop act on the named source only, so Crash keeps playing.
    NoSound.sInstance.Pitch("Coin", 0.5f);
    NoSound.sInstance.Stop("Coin");
    Assert.Equal(0.5f, coin.pitch);
    Assert.False(coin.isPlaying);
    Assert.True(crash.isPlaying);

    // A second NoSound made later is destroyed by the scene load, while the first survives and
    // stays sInstance; == null is how a destroyed object compares.
    GameObject later = new GameObject("NoSound", typeof(NoSound));
    StandIn.AddScene("FrameworkTestsEmpty", () => { });
    StandIn.LoadScene("FrameworkTestsEmpty");
    Assert.True(later == null);
    Assert.True(sound != null);
    Assert.Same(sound, NoSound.sInstance);
  }

  [Fact]
  public void StorePurchaseFailsUnpaidAndWhenApprovedCreditsCoinsAndSavesNoAds()
  {
    // Setup takes a fresh folder, and the Splash scene is loaded before NoStore.sInstance is used.
    string folder = NewFolder();
    Host.Program.Setup(folder);
    StandIn.LoadScene("Splash");
    List<string> fails = new List<string>();
    NoStore.sInstance.HandleTransactionFail += fails.Add;
    Host.Program.Wait(0.1f);

    NoStats stats = NoStats.Instance();
    try
    {
      StorePurchase.PurchaseCoins(1);
      Host.Program.Wait(0.1f);
      StorePurchase.PurchaseNoAds();
      Host.Program.Wait(0.1f);
      // Unapproved, both purchases end in a "Fail" message and change neither coins nor ads.
      Assert.Equal(new List<string> { "Fail", "Fail" }, fails);
      Assert.Equal(0, stats.GetIntStat("Coins").value);
      Assert.True(stats.GetBoolStat("IsAds").value);

      // Once approved, the coin pack credits its product value, and no-ads adds no third fail and
      // is saved, as the reread after setting the folder again shows.
      GoogleIAB.ApprovePurchases(true);
      StorePurchase.PurchaseCoins(1);
      Host.Program.Wait(0.1f);
      Assert.Equal(NoStore.sInstance.mProductInfos[1].mValue, stats.GetIntStat("Coins").value);

      StorePurchase.PurchaseNoAds();
      Host.Program.Wait(0.1f);
      Assert.Equal(2, fails.Count);
      StandIn.SetPersistentDataPath(folder);
      Assert.False(stats.GetBoolStat("IsAds").value);
    }
    finally
    {
      // Approval and owned products live on a static class and outlive the test, so they are reset
      // here even when an assert throws.
      GoogleIAB.ApprovePurchases(false);
      GoogleIAB.SetOwnedProducts();
    }
  }
}
