// The jobs of the Splash, Loader and Hub scenes, each through the scenes the host builds.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class HubTests
{
  /// <summary>
  /// The install folder, kept so a test can set it up again as a restart or read its
  /// PlayerPrefs.txt.
  /// </summary>
  string mFolder;

  /// <summary>
  /// A new install on the Splash scene, with no run played and a repeatable chance; stats set
  /// after this are read by the Hub scene loaded next.
  /// </summary>
  void StartSplash()
  {
    mFolder = Path.Combine(Path.GetTempPath(), "hub-tests-" + Guid.NewGuid().ToString("N"));
    Host.Program.Setup(mFolder);
    // Seed 1 makes the Hub's random choices, such as the music order, repeat.
    UnityEngine.Random.InitState(1);
    // GameResult is static; clearing it means the Hub sees no returning run.
    GameResult.sIsPlayed = false;
    GameResult.sScore = 0;
    GameResult.sCoinsEarned = 0;
    StandIn.LoadScene("Splash");
  }

  void StartHub()
  {
    StartSplash();
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.1f);
  }

  /// <summary>
  /// Loads the Hub after a run with that score and those coins earned.
  /// </summary>
  static void ReturnFromRun(int inScore, int inCoinsEarned)
  {
    // GameResult is set before the load, so the Hub finds the run when it starts.
    GameResult.sIsPlayed = true;
    GameResult.sScore = inScore;
    GameResult.sCoinsEarned = inCoinsEarned;
    StandIn.LoadScene("Hub");
  }

  /// <summary>
  /// What the stand-ins logged while the action ran.
  /// </summary>
  internal static string Log(Action inAction)
  {
    // Console output is swapped for a StringWriter and put back in finally, so an assert that
    // throws inside the action, as in AfterARunTheScoresShowAndTheLoserIsKnockedAway, still
    // restores it.
    TextWriter console = Console.Out;
    StringWriter writer = new StringWriter();
    Console.SetOut(writer);
    try
    {
      inAction();
    }
    finally
    {
      Console.SetOut(console);
    }
    return writer.ToString();
  }

  static void ClickAndWait(string inName)
  {
    Assert.True(Host.Program.Click(inName));
    Host.Program.Wait(0.5f);
  }

  static int Stat(string inName)
  {
    // This reads PlayerPrefs directly with a default of 0, so it shows what was stored rather than
    // what NoStats holds in memory.
    return PlayerPrefs.GetInt(inName, 0);
  }

  /// <summary>
  /// The shown digits, coin digits or score digits, in the order they were made.
  /// </summary>
  static string Digits(bool inIsScore)
  {
    string digits = string.Empty;
    foreach (MeshFilter filter in StandIn.FindAll<MeshFilter>())
    {
      // A digit object is one character plus "(Clone)", 8 characters in all, e.g. "3(Clone)";
      // score digits carry a Rigidbody and coin digits do not.
      if (filter.name.Length == 8 && filter.name.EndsWith("(Clone)") && (filter.GetComponent<Rigidbody>() != null) == inIsScore)
      {
        digits += filter.name[0];
      }
    }
    return digits;
  }

  static GameObject HubChild(string inPath)
  {
    return GameObject.FindObjectOfType<Hub>().transform.FindChild(inPath).gameObject;
  }

  static AudioSource PlayingTrack()
  {
    // Returns the first playing child source, or null when all are silent.
    foreach (AudioSource track in GameObject.FindObjectOfType<Music>().GetComponentsInChildren<AudioSource>())
    {
      if (track.isPlaying)
      {
        return track;
      }
    }
    return null;
  }

  [Fact]
  public void SplashLeadsToTheHubAfterOneAndAHalfSeconds()
  {
    StartSplash();
    // It is still Splash at 1.45 s and the Hub by 1.55 s, so the switch is at 1.5 s.
    Host.Program.Wait(1.45f);
    Assert.Equal("Splash", Host.Program.sSceneName);
    Host.Program.Wait(0.1f);
    Assert.Equal("Hub", Host.Program.sSceneName);
  }

  [Fact]
  public void HubShowsTheSavedCoinBalanceAsDigits()
  {
    StartSplash();
    // Set in memory only; the Hub loaded next reads it and draws 305.
    NoStats.Instance().GetIntStat("Coins").SetStat(305);
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.1f);
    Assert.Equal("305", Digits(false));
  }

  [Fact]
  public void MusicFlipsTheMusicIconsAndMixerAndIsKeptAfterEscapeQuits()
  {
    StartHub();
    HubButtons buttons = GameObject.FindObjectOfType<HubButtons>();
    AudioMixer mixer = Resources.Load("Sound/Sfx") as AudioMixer;
    float volume;
    Vector3 scale = HubChild("Music").transform.localScale;
    Assert.NotNull(PlayingTrack());

    // A second tap during the bounce is ignored: one flip, and the button back to its size.
    Assert.True(Host.Program.Click("Music"));
    ClickAndWait("Music");
    // The second click came during the bounce, so music ends off: no track, the off icon shown and
    // the mixer at -80.
    Assert.Equal(scale, HubChild("Music").transform.localScale);
    Assert.Null(PlayingTrack());
    Assert.True(buttons.mMusicOff.activeSelf);
    Assert.False(buttons.mMusicOn.activeSelf);
    mixer.GetFloat("SfxVolume", out volume);
    Assert.Equal(-80.0f, volume);

    // Flipping back restores a track, the on icon and the mixer at 0.
    ClickAndWait("Music");
    Assert.NotNull(PlayingTrack());
    Assert.True(buttons.mMusicOn.activeSelf);
    mixer.GetFloat("SfxVolume", out volume);
    Assert.Equal(0.0f, volume);

    ClickAndWait("Music");
    Host.Program.Key(KeyCode.Escape);
    Assert.True(StandIn.isQuitRequested);

    // Setting up the same folder and replaying Splash and Hub acts as a restart, and music stays
    // off.
    Host.Program.Setup(mFolder);
    StandIn.LoadScene("Splash");
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.1f);
    Assert.Null(PlayingTrack());
    Assert.True(GameObject.FindObjectOfType<HubButtons>().mMusicOff.activeSelf);
  }

  [Fact]
  public void MusicPlaysEveryTrackOnceBeforeAnyRepeats()
  {
    StartHub();
    HashSet<AudioSource> played = new HashSet<AudioSource>();
    played.Add(PlayingTrack());
    // Each pass turns music off and on, which starts a track; with seed 1, three plays give three
    // different tracks.
    for (int i = 0; i < 2; ++i)
    {
      ClickAndWait("Music");
      ClickAndWait("Music");
      played.Add(PlayingTrack());
    }
    Assert.Equal(3, played.Count);
  }

  [Fact]
  public void PlayStopsTheMusicAndGoesThroughTheLoaderToTheGame()
  {
    StartHub();
    // Play stops the music and shows the Loader; 1.5 s later the Game scene is up.
    ClickAndWait("Play");
    Assert.Equal("Loader", Host.Program.sSceneName);
    Assert.Null(PlayingTrack());
    Host.Program.Wait(1.5f);
    Assert.Equal("Game", Host.Program.sSceneName);
  }

  [Fact]
  public void StoreButtonsReachBillingAndChangeNothingUnpaid()
  {
    StartHub();
    string log = Log(() =>
    {
      ClickAndWait("Coins1Button");
      ClickAndWait("Coins4Button");
      ClickAndWait("NoAdsButton");
      ClickAndWait("RestoreButton");
    });
    // Each unpaid button reaches billing, as the log shows, and neither coins nor ads change.
    Assert.Contains("coins.small not bought", log);
    Assert.Contains("coins.huge not bought", log);
    Assert.Contains("noads not bought", log);
    Assert.Contains("ProductAvailable:noads", log);
    Assert.Equal(0, Stat("Coins"));
    Assert.True(NoStats.Instance().GetBoolStat("IsAds").value);
  }

  [Fact]
  public void ApprovedCoinPackIsCreditedAndRedrawn()
  {
    StartSplash();
    NoStats.Instance().GetIntStat("Coins").SetStat(5);
    StandIn.LoadScene("Hub");
    GoogleIAB.ApprovePurchases(true);
    ClickAndWait("Coins2Button");
    GoogleIAB.ApprovePurchases(false);
    // 5 saved plus the pack gives 755, so this pack is worth 750, and the digits redraw.
    Assert.Equal(755, Stat("Coins"));
    Assert.Equal("755", Digits(false));
  }

  [Fact]
  public void RestoreOfAnOwnedNoAdsProductTurnsAdsOff()
  {
    StartHub();
    GoogleIAB.SetOwnedProducts("noads");
    ClickAndWait("RestoreButton");
    GoogleIAB.SetOwnedProducts();
    Assert.False(NoStats.Instance().GetBoolStat("IsAds").value);
  }

  [Fact]
  public void FreeCoinsAskForAVideoAndACompletedOneIsBanked()
  {
    StartHub();
    // With no reward video ready nothing is paid; completing one for 40 banks it and redraws 40.
    Assert.Contains("no reward video", Log(() => ClickAndWait("Coins0Button")));
    Assert.Equal(0, Stat("Coins"));
    NoAdsChartboost.sInstance.CompleteRewardVideo(40);
    Assert.Equal(40, Stat("Coins"));
    Assert.Equal("40", Digits(false));
  }

  [Fact]
  public void LeaderboardMoreAndShareReachTheirStandIns()
  {
    StartSplash();
    NoStats.Instance().GetIntStat("HighScore").SetStat(42);
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.1f);
    string log = Log(() =>
    {
      ClickAndWait("Leaderboard");
      ClickAndWait("More");
      ClickAndWait("Share");
    });
    Assert.Contains("NoGameCenter: leaderboard YOUR_ANDROID_LEADERBOARD_ID", log);
    Assert.Contains("OpenURL: market://search?q=pub:", log);
    Assert.Contains("NoShare: ", log);
    // The share text includes the high score set before the Hub loaded.
    Assert.Contains(" is 42! ", log);
  }

  [Fact]
  public void UnlockSpendsThePriceAndShowsTheNewVehicleOnlyWithEnoughCoins()
  {
    StartSplash();
    NoStats.Instance().GetIntStat("Coins").SetStat(300);
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.1f);
    ClickAndWait("UnlockButton");
    // 300 minus 250 leaves 50, and the Boat unlock is written to the file as the key, a tab and 1.
    Assert.Equal(300 - (int)Vehicles.Price.k250, Stat("Coins"));
    Assert.Contains("IsVehicleUnlockedBoat\t1", File.ReadAllText(Path.Combine(mFolder, "PlayerPrefs.txt")));
    Assert.True(HubChild("NewVehicle").activeSelf);
    ClickAndWait("Music");
    // The music click adds no IsMusic pref right away, and the panel hides within 3 s.
    Assert.DoesNotContain(StandIn.playerPrefs, pair => pair.Key == "IsMusic");
    Host.Program.Wait(3.0f);
    Assert.False(HubChild("NewVehicle").activeSelf);

    // With 50 coins a second unlock spends nothing, vehicle 2 stays locked and no panel shows.
    ClickAndWait("UnlockButton");
    Assert.Equal(50, Stat("Coins"));
    Assert.False(Vehicles.GetIsVehicleUnlocked(2));
    Assert.False(HubChild("NewVehicle").activeSelf);
  }

  [Fact]
  public void ASecondUnlockInAVisitShowsTheNewVehiclePanelAtFullScale()
  {
    StartSplash();
    NoStats.Instance().GetIntStat("Coins").SetStat(800);
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.1f);
    Transform panel = HubChild("NewVehicle/Canvas/Panel").transform;
    Vector3 scale = panel.localScale;
    // 800 covers two unlocks; after the first panel has closed, the second shows it again at its
    // starting scale.
    ClickAndWait("UnlockButton");
    Host.Program.Wait(3.5f);
    ClickAndWait("UnlockButton");
    Assert.True(Vehicles.GetIsVehicleUnlocked(2));
    Assert.Equal(scale, panel.localScale);
  }

  [Fact]
  public void SwipeTutorialPlaysOnceAndATapStopsIt()
  {
    StartSplash();
    StandIn.LoadScene("Hub");
    Host.Program.Wait(1.0f);
    // The tutorial is shown at 1 s and gone by 1.2 s.
    Assert.True(HubChild("Tutorial").activeSelf);
    Host.Program.Wait(0.2f);
    Assert.False(HubChild("Tutorial").activeSelf);

    // On the next load, a tap at 0.3 s hides it within two steps.
    StandIn.LoadScene("Hub");
    Host.Program.Wait(0.3f);
    StandIn.Tap(new Vector2(10.0f, 10.0f));
    StandIn.Step();
    StandIn.Step();
    Assert.False(HubChild("Tutorial").activeSelf);
  }

  [Fact]
  public void TrafficOfEachKindSpawnsDrivesAndIsRecycled()
  {
    StartSplash();
    StandIn.LoadScene("Hub");
    Dictionary<string, Vector3> firstSeen = new Dictionary<string, Vector3>();
    HashSet<string> driven = new HashSet<string>();
    HashSet<string> recycled = new HashSet<string>();
    List<string> active = new List<string>();
    // Thirty seconds of frames at 60 a second.
    for (int frame = 0; frame < 60 * 30; ++frame)
    {
      StandIn.Step();
      List<string> now = new List<string>();
      foreach (Vehicle vehicle in StandIn.FindAll<Vehicle>())
      {
        now.Add(vehicle.name);
        if (!firstSeen.ContainsKey(vehicle.name))
        {
          firstSeen[vehicle.name] = vehicle.transform.position;
        }
        else if (vehicle.transform.position != firstSeen[vehicle.name])
        {
          driven.Add(vehicle.name);
        }
      }
      // A name present last frame and gone now counts as recycled.
      recycled.UnionWith(active.FindAll(name => !now.Contains(name)));
      active = now;
    }
    // Each kind first appears at its own height: cars at -2.5, boats at -4.5 and helicopters at
    // 4.5.
    Assert.Equal(-2.5f, firstSeen["Car(Clone)"].y);
    Assert.Equal(-4.5f, firstSeen["Boat(Clone)"].y);
    Assert.Equal(4.5f, firstSeen["Helicopter(Clone)"].y);
    Assert.Equal(3, driven.Count);
    Assert.Equal(3, recycled.Count);
  }

  [Fact]
  public void AfterARunTheScoresShowAndTheLoserIsKnockedAway()
  {
    StartSplash();
    NoStats.Instance().GetIntStat("HighScore").SetStat(12);
    string log = Log(() =>
    {
      ReturnFromRun(345, 0);
      Host.Program.Wait(0.1f);
      // The old best 12 and the run's 345 both show, as 12345; 1.5 s later the lower one is gone,
      // and 345 is saved and reported.
      Assert.Equal("12345", Digits(true));
      Host.Program.Wait(1.5f);
    });
    Assert.Equal("345", Digits(true));
    Assert.Contains("HighScore\t345", File.ReadAllText(Path.Combine(mFolder, "PlayerPrefs.txt")));
    Assert.Contains("score 345 reported to YOUR_ANDROID_LEADERBOARD_ID", log);

    ReturnFromRun(20, 0);
    Host.Program.Wait(0.1f);
    // A lower run of 20 shows beside 345 and is then knocked away, and the saved best stays 345.
    Assert.Equal("34520", Digits(true));
    Host.Program.Wait(1.5f);
    Assert.Equal("345", Digits(true));
    Assert.Equal(345, Stat("HighScore"));
  }

  [Fact]
  public void AfterARunTheLeaderboardButtonShowsTheReportedBest()
  {
    StartSplash();
    NoStats.Instance().GetBoolStat("IsUnlockTutorialSeen").SetStat(true);
    ReturnFromRun(4200, 0);
    Host.Program.Wait(1.0f);
    string log = Log(() => ClickAndWait("Leaderboard"));
    // The best shown is the reported 4200.
    Assert.Contains("leaderboard YOUR_ANDROID_LEADERBOARD_ID (AllTime), best 4200", log);
  }

  [Fact]
  public void EarnedCoinsAreBankedAfterThreeAndAHalfSecondsAndTheFirstGameEarnsOne()
  {
    StartSplash();
    ReturnFromRun(5, 0);
    Host.Program.Wait(3.4f);
    // Nothing is banked at 3.4 s; by 3.6 s the first game has earned one coin, though the run
    // earned none.
    Assert.Equal(0, Stat("Coins"));
    Host.Program.Wait(0.2f);
    Assert.Equal(1, Stat("Coins"));
    Assert.Equal("1", Digits(false));

    ReturnFromRun(5, 7);
    Host.Program.Wait(3.6f);
    // Later, the 7 earned plus the 1 already banked gives 8.
    Assert.Equal(8, Stat("Coins"));
    Assert.Equal("8", Digits(false));
  }

  [Fact]
  public void FirstReturnShowsTheUnlockTutorialThenTheNewVehiclePanelOnce()
  {
    StartSplash();
    ReturnFromRun(5, 0);
    Host.Program.Wait(4.0f);
    // The first return shows the unlock tutorial, the second the new-vehicle panel, and the third
    // neither.
    Assert.True(HubChild("UnlockTutorial").activeSelf);
    Assert.False(HubChild("NewVehicle").activeSelf);

    ReturnFromRun(5, 0);
    Host.Program.Wait(4.0f);
    Assert.False(HubChild("UnlockTutorial").activeSelf);
    Assert.True(HubChild("NewVehicle").activeSelf);

    ReturnFromRun(5, 0);
    Host.Program.Wait(4.0f);
    Assert.False(HubChild("NewVehicle").activeSelf);
  }

  [Fact]
  public void RateCounterCountsReturnsWithoutPromptsAndRestartsAtTen()
  {
    StartSplash();
    // Both earlier prompts are marked done, so only the rate count runs.
    NoStats.Instance().GetBoolStat("IsUnlockTutorialSeen").SetStat(true);
    NoStats.Instance().GetIntStat("LastNewVehicleId").SetStat(HubNewVehicle.kNewVehicleId);
    NoStats.Instance().GetIntStat("RateCount").SetStat(9);
    ReturnFromRun(5, 0);
    Host.Program.Wait(4.0f);
    // 9 becomes 10 on a return, and the next return starts it again at 0.
    Assert.Equal(10, Stat("RateCount"));
    ReturnFromRun(5, 0);
    Host.Program.Wait(4.0f);
    Assert.Equal(0, Stat("RateCount"));
  }
}
