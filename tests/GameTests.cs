// The jobs of the Game scene, each through the scenes the host builds, then the rules the run rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
  /// <summary>
  /// StartGame sets this; Current, Speed, Fuel, Lane and Ahead all read it, so they need a game
  /// started first.
  /// </summary>
  Player mPlayer;

  /// <summary>
  /// A new install with those vehicles unlocked plays from the Hub, with Random seeded once the
  /// Loader is up; it returns as the Game scene begins, before the countdown.
  /// </summary>
  void StartGame(int inSeed, params string[] inUnlocked)
  {
    // A folder that no other test uses gives a new install.
    Host.Program.Setup(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
    // GameResult is static, so a run from an earlier test would otherwise carry over.
    GameResult.sIsPlayed = false;
    StandIn.LoadScene("Splash");
    // 1.6 s is past the Splash's 1.5 s, so the Hub is up when Play is clicked.
    Host.Program.Wait(1.6f);
    foreach (string name in inUnlocked)
    {
      // These are set without saving: the unlock lasts for this session only, which is all the run
      // needs.
      NoStats.Instance().GetBoolStat("IsVehicleUnlocked" + name).SetStat(true);
    }
    Assert.True(Host.Program.Click("Play"));
    WaitUntil(() => Host.Program.sSceneName == "Loader");
    // Seeding after the Loader appears and before the Game scene makes the Game's random choices
    // repeat for a given seed.
    UnityEngine.Random.InitState(inSeed);
    WaitUntil(() => Host.Program.sSceneName == "Game");
    // A short wait lets the Player exist before it is looked up.
    Host.Program.Wait(0.1f);
    mPlayer = UnityEngine.Object.FindObjectOfType<Player>();
  }

  /// <summary>Starts a game and waits for "Go!!!".</summary>
  void StartRun(int inSeed)
  {
    StartGame(inSeed);
    // Four seconds covers "3", "2", "1" and "Go!!!", which come about a second apart.
    Host.Program.Wait(4.0f);
  }

  static Transform Find(string inPath)
  {
    return UnityEngine.Object.FindObjectOfType<Game>().transform.Find(inPath);
  }

  static void WaitUntil(Func<bool> inCondition)
  {
    // It waits at most 6000 frames, about 100 seconds at the 60 steps a second the tests assume,
    // and then the assert fails instead of the test hanging.
    for (int frame = 0; frame < 6000 && !inCondition(); ++frame)
    {
      StandIn.Step();
    }
    Assert.True(inCondition());
  }

  Section Current()
  {
    Section section = null;
    // The Request methods fill the ref argument rather than return a value.
    mPlayer.RequestSection(ref section);
    return section;
  }

  float Speed()
  {
    float speed = 0.0f;
    mPlayer.RequestSpeed(ref speed);
    return speed;
  }

  float Fuel()
  {
    float fuel = 0.0f;
    mPlayer.RequestFuel(ref fuel);
    return fuel;
  }

  /// <summary>The lane line of the current section the player rides, 0 being the leftmost.</summary>
  int Lane()
  {
    NoLine[] lines = null;
    Current().RequestLaneLines(ref lines);
    Vector3 position = mPlayer.transform.position;
    // A lane counts when its line passes within 0.01 of the player; between lanes, mid-change, no
    // line does and the result is -1.
    return Array.FindIndex(lines, line => Vector3.Distance(NoLine.GetClosestPoint(line, position), position) < 0.01f);
  }

  static string Score()
  {
    return Find("/Hud/Canvas/ScoreText").GetComponent<Text>().text;
  }

  /// <summary>An item from the scene's pool, placed on the road two units ahead, and driven into.</summary>
  Item Ahead(string inName)
  {
    GameObject item = Find("/ItemPool").GetComponent<NoPool>().GetGameObject(inName, true);
    // The item goes two units ahead along the player's forward, turned the same way; at the run
    // speed of 9, the 0.3 s wait covers about 2.7 units, so the player reaches it.
    item.transform.position = mPlayer.transform.position + mPlayer.transform.forward * 2.0f;
    item.transform.rotation = mPlayer.transform.rotation;
    item.SetActive(true);
    Host.Program.Wait(0.3f);
    return item.GetComponent<Item>();
  }

  /// <summary>The angle in degrees between two rotations.</summary>
  static float Angle(Quaternion inA, Quaternion inB)
  {
    // q and -q are the same rotation, hence the absolute dot, and Min keeps rounding from pushing
    // Acos past 1. The angle is twice the arccos, so a dot of cos 9° gives 18°.
    return MathF.Acos(MathF.Min(MathF.Abs(Quaternion.Dot(inA, inB)), 1.0f)) * 2.0f * Mathf.Rad2Deg;
  }

  /// <summary>Invokes the onClick of the heart panel's button of that name.</summary>
  static void Press(string inName)
  {
    // This invokes the listener directly, then steps once so its effects show.
    Find("/Hud/Canvas/Heart/" + inName).GetComponent<Button>().onClick.Invoke();
    StandIn.Step();
  }

  [Fact]
  public void TheArrowsFadeAndTheCountdownStartsTheRunAndTheMusic()
  {
    StartGame(14);
    List<string> messages = new List<string>();
    Game.sInstance.HandleShowMessage += messages.Add;
    Image arrow = Find("/Hud/Canvas/Tutorial/Left").GetComponent<Image>();
    AudioSource[] tracks = Find("/Music").GetComponentsInChildren<AudioSource>();
    Vector3 spawn = mPlayer.transform.position;

    Host.Program.Wait(2.0f);
    // Two seconds in, the arrow is partly faded, with alpha between 0.5 and 0.65.
    Assert.InRange(arrow.color.a, 0.5f, 0.65f);
    Host.Program.Wait(1.0f);
    // By three seconds only "3" and "2" are shown; the player has not moved and no track plays.
    Assert.Equal(new[] { "3", "2" }, messages);
    Assert.Equal(spawn, mPlayer.transform.position);
    Assert.DoesNotContain(tracks, track => track.isPlaying);

    Host.Program.Wait(1.0f);
    // At four seconds "1" and "Go!!!" follow, the speed is 9 and music starts. A second later the
    // arrow is gone and the player has gone 8 to 10 units, about 9 × 1 s.
    Assert.Equal(new[] { "3", "2", "1", "Go!!!" }, messages);
    Assert.Equal(9.0f, Speed());
    Assert.Contains(tracks, track => track.isPlaying);
    Host.Program.Wait(1.0f);
    Assert.False(arrow.gameObject.activeInHierarchy);
    Assert.InRange(Vector3.Distance(spawn, mPlayer.transform.position), 8.0f, 10.0f);
  }

  [Fact]
  public void TheVehicleDrivesItsLaneAndTheCameraFollowsSlidingToTheTurn()
  {
    StartRun(14);
    Transform rig = Find("/Camera");
    Transform vehicle = UnityEngine.Object.FindObjectOfType<Vehicle>().transform;
    // Seed 14 gives a left turn; 1.5 s into it the player rides the middle lane, 1.
    WaitUntil(() => Current().mDir == Section.Dir.kLeft);
    Host.Program.Wait(1.5f);

    Assert.Equal(1, Lane());
    Assert.InRange(Vector3.Distance(vehicle.position, mPlayer.transform.position), 0.0f, 0.2f);
    NoLine line = null;
    Current().RequestCameraLine(ref line);
    // The rig follows the camera line within 1.5 of its point nearest the vehicle, and its Base
    // slides 2 to 3 units toward -x, the way of the left turn.
    Assert.InRange(Vector3.Distance(rig.position, NoLine.GetClosestPoint(line, vehicle.position)), 0.0f, 1.5f);
    Assert.InRange(rig.Find("Base").localPosition.x, -3.0f, -2.0f);
  }

  [Fact]
  public void ThePieceAfterATurnHeadsTheTurnsWayAndThePlayerKeepsItsLane()
  {
    StartRun(14);
    Track track = UnityEngine.Object.FindObjectOfType<Track>();
    // Taken after Go, a tap at x 200 moves one lane left, to 0.
    Host.Program.Run("tap 200 300");
    WaitUntil(() => Current().mDir == Section.Dir.kLeft);
    Section turn = Current();
    Section next = null;
    track.RequestNextSection(ref next, turn);
    // The next piece faces the turn's Connect. That exit is 90° from the turn's own forward, so
    // the two unit vectors are √2, about 1.414, apart.
    Vector3 exit = turn.transform.Find("Connect").forward;
    Assert.InRange(Vector3.Distance(exit, next.transform.forward), 0.0f, 0.01f);
    Assert.InRange(Vector3.Distance(exit, turn.transform.forward), 1.4f, 1.42f);

    WaitUntil(() => Current() == next);
    Host.Program.Wait(0.1f);
    // On the new piece the player stays in lane 0.
    Assert.Equal(0, Lane());
  }

  [Fact]
  public void TapsChangeLaneAfterGoUpToTheEdges()
  {
    StartGame(14);
    // A tap before Go is ignored, so the lane stays 1.
    Host.Program.Run("tap 200 300");
    Assert.Equal(1, Lane());
    Host.Program.Wait(4.0f);
    // Taps at x 200 move left and taps at x 900 move right, one lane each, clamped to 0 and 2: two
    // lefts give 0 and 0, and three rights give 1, 2 and 2.
    string[] taps = { "tap 200 300", "tap 200 300", "tap 900 300", "tap 900 300", "tap 900 300" };
    int[] lanes = { 0, 0, 1, 2, 2 };
    for (int i = 0; i < taps.Length; ++i)
    {
      Host.Program.Run(taps[i]);
      Assert.Equal(lanes[i], Lane());
    }
  }

  [Fact]
  public void NoLaneChangeBetweenLaneOffAndLaneOn()
  {
    StartRun(14);
    // After LaneOff both taps are ignored; LaneOn lets the next left tap through.
    Ahead("LaneOff");
    Host.Program.Run("tap 200 300");
    Host.Program.Run("tap 900 300");
    Assert.Equal(1, Lane());
    Ahead("LaneOn");
    Host.Program.Run("tap 200 300");
    Assert.Equal(0, Lane());
  }

  [Fact]
  public void TheTrackIsBuiltAheadAndAFinishLeadsToTheNextVehiclesStart()
  {
    StartGame(14, "Helicopter");
    Host.Program.Wait(4.0f);
    Track track = UnityEngine.Object.FindObjectOfType<Track>();
    List<Section> passed = new List<Section>();
    Section.Dir turn = Section.Dir.kRight;
    // Each pass waits for the player to enter a new piece, then walks RequestNextSection from it
    // to list the pieces built ahead.
    while (passed.Count < 22)
    {
      WaitUntil(() => passed.Count == 0 || Current() != passed[passed.Count - 1]);
      passed.Add(Current());
      List<Section> built = new List<Section>();
      for (Section section = Current(); section != null; )
      {
        built.Add(section);
        Section next = null;
        track.RequestNextSection(ref next, section);
        section = next;
      }
      // More than five pieces, the current one included, must exist ahead.
      Assert.True(built.Count > 5);
      if (passed.Count > 3)
      {
        // Three pieces back is returned to its pool, from where it may already make a piece ahead.
        Section returned = passed[passed.Count - 4];
        Assert.True(!returned.gameObject.activeSelf || built.IndexOf(returned) > 0);
        // Two pieces back is still active.
        Assert.True(passed[passed.Count - 3].gameObject.activeSelf);
      }
      // Turns alternate: starting from kRight, the first turn must be left, and each later turn
      // goes the other way from the last.
      if (Current().mDir != Section.Dir.kNeutral)
      {
        Assert.NotEqual(turn, Current().mDir);
        turn = Current().mDir;
      }
    }
    // With Start at 0, index 11 is Fuel, 20 is the Finish and 21 is the Start of the next vehicle,
    // the unlocked Helicopter, which the player rides a second later.
    Assert.Equal("Fuel(Clone)", passed[11].name);
    Assert.Equal("Finish(Clone)", passed[20].name);
    Assert.Equal("Start(Clone)", passed[21].name);
    Transform helicopter = UnityEngine.Object.FindObjectOfType<HelicopterBlade>().transform.root;
    Host.Program.Wait(1.0f);
    Assert.InRange(Vector3.Distance(helicopter.position, mPlayer.transform.position), 0.0f, 0.2f);
  }

  [Fact]
  public void ACoinAddsOneHundredPointsAndARunCoin()
  {
    StartRun(14);
    // A coin adds 100 points and one run coin, and is deactivated.
    Item coin = Ahead("Coin");
    Assert.Equal("100", Score());
    Assert.Equal(1, PlayerCoins.sCoins);
    Assert.False(coin.gameObject.activeSelf);
  }

  [Fact]
  public void FuelBurnsAndAFuelItemRefillsBoostsAndWidens()
  {
    StartRun(14);
    Camera camera = Camera.main;
    float size = camera.orthographicSize;
    RectTransform bar = (RectTransform)Find("/Hud/Canvas/Fuel");
    Host.Program.Wait(1.0f);
    // After a second of run the tank holds 0.97 to 0.98, about 1/45 burned, in line with the tank
    // emptying near 45 s in AnEmptyTankShowsEmptyAndEndsTheRunOnce.
    Assert.InRange(Fuel(), 0.97f, 0.98f);
    // The bar's width is the private mSize field, read by reflection; at this fuel it lies between
    // 1100 and 1114.
    Assert.InRange(((Vector2)typeof(RectTransform).GetField("mSize", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar)).x, 1100.0f, 1114.0f);

    // A fuel item refills the tank, scores 100, raises the speed from 9 to 9.6, widens the
    // orthographic camera and turns on the boost trail.
    Ahead("Fuel");
    Assert.InRange(Fuel(), 0.99f, 1.0f);
    Assert.Equal("100", Score());
    Assert.Equal(9.6f, Speed(), 3);
    Assert.True(camera.orthographicSize > size);
    TrailRenderer trail = mPlayer.transform.Find("Trail").GetComponent<TrailRenderer>();
    Assert.True(trail.enabled);
    Assert.Same(mPlayer.GetComponent<PlayerTrail>().mBoostMat, trail.sharedMaterial);
    PlayerDrift drift = mPlayer.GetComponent<PlayerDrift>();
    // Drift materials are indexed by multiplier minus one: after one boost the multiplier is 2, at
    // index 1, matching the 200-point drift awards in the next test and the 900 at index 8 in the
    // last.
    Assert.Same(drift.mPointMaterials[1], drift.mPointParticleRenderer.sharedMaterial);
  }

  [Fact]
  public void ADriftOnATurnScoresByDistanceTimesTheMultiplierUntilALaneChangeOrAStraight()
  {
    StartRun(14);
    // The fuel boost sets the multiplier to 2, so each drift award is 200 points.
    Ahead("Fuel");
    List<int> points = new List<int>();
    List<bool> drifts = new List<bool>();
    Game.sInstance.HandleAddPoints += points.Add;
    mPlayer.HandleDrift += drifts.Add;
    WaitUntil(() => drifts.Count == 1);
    Assert.NotEqual(Section.Dir.kNeutral, Current().mDir);

    float distance = 0.0f;
    Vector3 last = mPlayer.transform.position;
    // The path over 60 frames is summed step by step, so it follows the curve.
    for (int frame = 0; frame < 60; ++frame)
    {
      StandIn.Step();
      distance += Vector3.Distance(last, mPlayer.transform.position);
      last = mPlayer.transform.position;
    }
    // There is one award per 2.5 units: 9.6 units, say, allows 3 to 5 awards, the bounds leaving
    // room for a partial step at each end.
    Assert.InRange(points.FindAll(point => point == 200).Count, MathF.Floor(distance / 2.5f), MathF.Ceiling(distance / 2.5f) + 1);

    // A lane change ends the drift by sending false, and no more 200-point awards come.
    Host.Program.Run("tap 200 300");
    int count = points.FindAll(point => point == 200).Count;
    Host.Program.Wait(0.5f);
    Assert.Equal(new[] { true, false }, drifts);
    Assert.Equal(count, points.FindAll(point => point == 200).Count);

    // A Drift item starts a new drift, and reaching a straight piece ends it, which is the fourth
    // event.
    Ahead("Drift");
    Assert.True(drifts[2]);
    WaitUntil(() => Current().mDir == Section.Dir.kNeutral);
    StandIn.Step();
    Assert.Equal(4, drifts.Count);
  }

  [Fact]
  public void ATimeItemSlowsTimeAndEasesItBack()
  {
    StartRun(14);
    // A clock scores 100 and drops the time scale to 0.1 to 0.2; the scale then rises every frame
    // and is back to exactly 1 within 3 s.
    Ahead("Clock");
    Assert.Equal("100", Score());
    Assert.InRange(Time.timeScale, 0.1f, 0.2f);
    float scale = Time.timeScale;
    for (int frame = 0; frame < 30; ++frame)
    {
      StandIn.Step();
      Assert.True(Time.timeScale > scale);
      scale = Time.timeScale;
    }
    Host.Program.Wait(3.0f);
    Assert.Equal(1.0f, Time.timeScale);
  }

  [Fact]
  public void AnObstacleKillsAndAfterASecondTheLoaderTakesTheRunToTheHub()
  {
    StartRun(14);
    // Three coins come first, so the crash has 300 points and three coins to spill.
    for (int i = 0; i < 3; ++i)
    {
      Ahead("Coin");
    }
    Rigidbody vehicle = UnityEngine.Object.FindObjectOfType<Vehicle>().GetComponent<Rigidbody>();
    Transform camera = Camera.main.transform;
    Vector3 cameraPosition = camera.localPosition;
    AudioSource engine = Find("/NoSound/Engine").GetComponent<AudioSource>();
    Assert.True(engine.isPlaying);

    // Hitting the block hands the vehicle to physics with speed and spin, hides its shadow, throws
    // out one moving DeathCoin per coin taken, shakes the camera and stops the engine sound. 0.3 s
    // later the camera is back.
    Ahead("Block");
    Assert.False(vehicle.isKinematic);
    Assert.NotEqual(Vector3.zero, vehicle.velocity);
    Assert.NotEqual(Vector3.zero, vehicle.angularVelocity);
    Assert.False(vehicle.transform.Find("Shadow").gameObject.activeSelf);
    Assert.Equal(3, StandIn.FindAll<Rigidbody>().FindAll(body => body.name == "DeathCoin(Clone)" && body.velocity.magnitude > 1.0f).Count);
    Assert.NotEqual(cameraPosition, camera.localPosition);
    Assert.False(engine.isPlaying);
    Host.Program.Wait(0.3f);
    Assert.Equal(cameraPosition, camera.localPosition);

    // The result is kept in GameResult; by 1.2 s after the block was placed the Loader runs, and
    // 1.6 s after that the Hub.
    Assert.Equal(300, GameResult.sScore);
    Assert.Equal(3, GameResult.sCoinsEarned);
    Host.Program.Wait(0.6f);
    Assert.Equal("Loader", Host.Program.sSceneName);
    Host.Program.Wait(1.6f);
    Assert.Equal("Hub", Host.Program.sSceneName);
  }

  [Fact]
  public void AnEmptyTankShowsEmptyAndEndsTheRunOnce()
  {
    StartRun(13);
    List<string> messages = new List<string>();
    int empties = 0;
    int overs = 0;
    Game.sInstance.HandleShowMessage += messages.Add;
    Game.sInstance.HandleGameOver += () => ++overs;
    mPlayer.HandleFuelEmpty += () => ++empties;
    float start = Time.time;
    // At 44.5 s nothing is shown yet; "Empty!" arrives between 44.8 and 45.1 s after Go, so a full
    // tank lasts about 45 s.
    Host.Program.Wait(44.5f);
    Assert.Empty(messages);
    WaitUntil(() => messages.Count > 0);
    Assert.InRange(Time.time - start, 44.8f, 45.1f);
    Assert.Equal(new[] { "Empty!" }, messages);
    Host.Program.Wait(0.1f);
    // Once empty, the player stops, the empty and game-over events fire once each, one message
    // shows, fuel reads 0 and the Loader follows within about 1.1 s.
    Vector3 position = mPlayer.transform.position;
    Host.Program.Wait(0.5f);
    Assert.Equal(position, mPlayer.transform.position);
    Assert.Equal(1, empties);
    Assert.Equal(1, overs);
    Assert.Single(messages);
    Assert.Equal(0.0f, Fuel());
    Host.Program.Wait(0.5f);
    Assert.Equal("Loader", Host.Program.sSceneName);
  }

  [Fact]
  public void RaceCowsStartAtThePlayersSpeedAndStopAtDistinctDistances()
  {
    StartGame(14);
    List<RaceCow> cows = StandIn.FindAll<RaceCow>();
    Vector3[] starts = cows.ConvertAll(cow => cow.transform.position).ToArray();
    Host.Program.Wait(4.0f);
    // The cows hold still through the countdown.
    Assert.Equal(starts, cows.ConvertAll(cow => cow.transform.position).ToArray());

    Host.Program.Wait(1.2f);
    Vector3 position = cows[0].transform.position;
    StandIn.Step();
    // One step after they start moves a cow 0.9 × 9 / 60, that is 0.135 units: 90% of the run
    // speed over a 60th of a second.
    Assert.Equal(0.9f * 9.0f / 60.0f, Vector3.Distance(position, cows[0].transform.position), 3);
    Host.Program.Wait(4.0f);
    List<float> distances = new List<float>();
    for (int i = 0; i < cows.Count; ++i)
    {
      distances.Add(Vector3.Distance(starts[i], cows[i].transform.position));
    }
    // Sorted, the first five distances stop just short of 5, 10, 15, 20 and 25 units, within 0.2.
    distances.Sort();
    for (int i = 0; i < 5; ++i)
    {
      Assert.InRange(distances[i], 5.0f * (i + 1) - 0.2f, 5.0f * (i + 1));
    }
  }

  [Fact]
  public void AStockRacerDrivesItsLaneOntoTheNextPiece()
  {
    StartGame(14);
    Section start = Current();
    GameObject racer = Find("/ItemPool").GetComponent<NoPool>().GetGameObject("Racer", true);
    // The racer is placed 20 units into the start piece at -2.5 across. Two seconds later it is on
    // lane 0 of the next piece, 5.8 to 6.01 units along it.
    racer.transform.position = start.transform.TransformPoint(new Vector3(-2.5f, 0.0f, 20.0f));
    racer.SetActive(true);
    Host.Program.Wait(2.0f);

    Section next = null;
    UnityEngine.Object.FindObjectOfType<Track>().RequestNextSection(ref next, start);
    NoLine[] lines = null;
    next.RequestLaneLines(ref lines);
    float distance;
    Vector3 point = NoLine.GetClosestPoint(lines[0], racer.transform.position, out distance);
    Assert.InRange(Vector3.Distance(point, racer.transform.position), 0.0f, 0.01f);
    Assert.InRange(distance, 5.8f, 6.01f);
  }

  [Fact]
  public void BladesAndCoinsSpin()
  {
    StartGame(14);
    NoPool pool = Find("/ItemPool").GetComponent<NoPool>();
    Transform coin = pool.GetGameObject("Coin", true).transform;
    Transform helicopter = pool.GetGameObject("Helicopter", true).transform;
    coin.position = new Vector3(0.0f, 0.0f, -10.0f);
    helicopter.position = new Vector3(10.0f, 0.0f, -10.0f);
    coin.gameObject.SetActive(true);
    helicopter.gameObject.SetActive(true);
    Transform coinVis = coin.Find("Vis");
    Transform blade = helicopter.Find("Vis/Blade");
    Quaternion coinRotation = coinVis.localRotation;
    Quaternion bladeRotation = blade.localRotation;
    Host.Program.Wait(0.1f);
    // In 0.1 s the coin turns 18°, that is 180° a second, and the blade turns 150°, that is 1500°
    // a second.
    Assert.Equal(18.0f, Angle(coinRotation, coinVis.localRotation), 1);
    Assert.Equal(150.0f, Angle(bladeRotation, blade.localRotation), 1);
  }

  [Fact]
  public void ObstaclesRandomizeTheirTurnPartsAndMaterial()
  {
    StartGame(14);
    Item block = Find("/ItemPool").GetComponent<NoPool>().GetGameObject("Block", true).GetComponent<Item>();
    Transform vis = block.transform.Find("Vis");
    // These are the parts' starting places, used to check that each shuffle only permutes them.
    List<Vector3> places = new List<Vector3>(Array.ConvertAll(block.mShuffleTransforms, part => part.localPosition));
    HashSet<Material> materials = new HashSet<Material>();
    HashSet<string> orders = new HashSet<string>();
    for (int i = 0; i < 10; ++i)
    {
      Quaternion rotation = vis.localRotation;
      block.Randomize();
      // Each call turns Vis by 90° or 180° from where it was.
      float turn = Angle(rotation, vis.localRotation);
      Assert.True(Mathf.Abs(turn - 90.0f) < 0.1f || Mathf.Abs(turn - 180.0f) < 0.1f);
      string order = string.Empty;
      foreach (Transform part in block.mShuffleTransforms)
      {
        // FindIndex gives -1 for a place not among the starting ones, which the next check rules
        // out.
        order += places.FindIndex(place => Vector3.Distance(place, part.localPosition) < 0.001f);
      }
      Assert.DoesNotContain("-1", order);
      orders.Add(order);
      Assert.Contains(block.mRandomMaterialRenderer.sharedMaterial, block.mRandomMaterials);
      materials.Add(block.mRandomMaterialRenderer.sharedMaterial);
    }
    // Ten calls must produce more than one part order and more than one material.
    Assert.True(orders.Count > 1);
    Assert.True(materials.Count > 1);
  }

  [Fact]
  public void TheHeartPanelsYesRunsTheAdAndUnfreezesAndItsNoKills()
  {
    StartRun(14);
    // The player is frozen first, and its position is kept to see when the run moves again.
    mPlayer.FireFreeze(true);
    Vector3 position = mPlayer.transform.position;
    Game.sInstance.FireHeartRequest();
    Assert.Contains("\"Continue?\"", Host.Program.Status());
    // Yes shows the ad; the player stays put for 1.8 s and moves again by 2.1 s, once the ad is
    // gone.
    Press("YesButton");
    Assert.Contains("\"Ad\"", Host.Program.Status());
    Host.Program.Wait(1.8f);
    Assert.Equal(position, mPlayer.transform.position);
    Host.Program.Wait(0.3f);
    Assert.DoesNotContain("\"Ad\"", Host.Program.Status());
    Assert.NotEqual(position, mPlayer.transform.position);
    // A second request still offers both buttons.
    Game.sInstance.FireHeartRequest();
    Assert.Contains("\"Continue?\"", Host.Program.Status());
    Assert.True(Find("/Hud/Canvas/Heart/YesButton").gameObject.activeInHierarchy);
    Assert.True(Find("/Hud/Canvas/Heart/NoButton").gameObject.activeInHierarchy);

    StartRun(14);
    Game.sInstance.FireHeartRequest();
    // On a fresh run, No ends it: speed 0, the vehicle is handed to physics and the result is
    // marked played.
    Press("NoButton");
    Assert.Equal(0.0f, Speed());
    Assert.False(UnityEngine.Object.FindObjectOfType<Vehicle>().GetComponent<Rigidbody>().isKinematic);
    Assert.True(GameResult.sIsPlayed);
  }

  [Fact]
  public void TheCameraBackgroundTakesAColourAndTheVehicleBounces()
  {
    StartGame(14);
    Find("/Camera").GetComponent<GameCamera>().FireChangeColor(Color.red);
    // FireChangeColor sets the background sprite's colour at once.
    Assert.Equal(Color.red, Find("/Camera/Base/Camera/Background").GetComponent<SpriteRenderer>().color);

    Vehicle vehicle = UnityEngine.Object.FindObjectOfType<Vehicle>();
    vehicle.FireBounce(0.5f, 0.2f, 0.0f);
    Transform vis = vehicle.transform.Find("Vis");
    // Right after FireBounce(0.5, 0.2, 0.0), Vis is scaled to (0.8, 1.2, 0.8), yawed to 350° and
    // rolled to 10°.
    Assert.InRange(Vector3.Distance(new Vector3(0.8f, 1.2f, 0.8f), vis.localScale), 0.0f, 0.001f);
    Assert.Equal(350.0f, vis.localEulerAngles.y, 1);
    Assert.Equal(10.0f, vis.localEulerAngles.z, 1);
  }

  [Fact]
  public void EveryTwentiethPieceIsAFinishThenTheStartOfAnUnlockedVehicleUntilNoneIsLeft()
  {
    StartGame(14, "Boat", "Helicopter");
    Track track = UnityEngine.Object.FindObjectOfType<Track>();
    List<Section> built = new List<Section>();
    List<string> vehicles = new List<string>();
    // RequestSectionChange walks the whole planned track before the run, and gives null once no
    // unlocked vehicle is left.
    for (Section section = Current(); section != null; )
    {
      built.Add(section);
      GameObject vehicle = null;
      section.RequestVehicleGameObject(ref vehicle);
      if (vehicle != null)
      {
        vehicles.Add(vehicle.name);
      }
      Section next = null;
      track.RequestSectionChange(ref next, section);
      section = next;
    }
    List<string> names = built.ConvertAll(section => section.name.Replace("(Clone)", string.Empty));
    // Three vehicles give three blocks of 21 pieces: Start at 0, 21 and 42, and Finish at 20, 41
    // and 62.
    Assert.Equal(63, names.Count);
    for (int start = 0; start < 63; start += 21)
    {
      Assert.Equal("Start", names[start]);
      Assert.Equal("Finish", names[start + 20]);
    }
    Assert.Equal(3, names.FindAll(name => name == "Start").Count);
    vehicles.Sort(StringComparer.Ordinal);
    // The start vehicle is Car, followed by the two unlocked ones, each once.
    Assert.Equal(new[] { "Boat(Clone)", "Car(Clone)", "Helicopter(Clone)" }, vehicles);

    // Every Fuel comes after exactly ten pieces since the last Fuel that are neither Start nor
    // Finish.
    int randoms = 0;
    foreach (string name in names)
    {
      if (name == "Fuel")
      {
        Assert.Equal(10, randoms);
        randoms = 0;
      }
      else if (name != "Start" && name != "Finish")
      {
        ++randoms;
      }
    }
  }

  [Fact]
  public void TheDriftMultiplierStopsAtNine()
  {
    StartRun(14);
    // Twelve boosts are more than the cap needs.
    for (int i = 0; i < 12; ++i)
    {
      mPlayer.FireBoost();
    }
    List<int> points = new List<int>();
    Game.sInstance.HandleAddPoints += points.Add;
    Ahead("Drift");
    // At the cap of nine, one drift award is 900, that is 9 × 100, and the material is index 8.
    Assert.Equal(new[] { 900 }, points);
    PlayerDrift drift = mPlayer.GetComponent<PlayerDrift>();
    Assert.Same(drift.mPointMaterials[8], drift.mPointParticleRenderer.sharedMaterial);
  }
}
