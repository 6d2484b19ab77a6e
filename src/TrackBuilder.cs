/*
 * Lays out a track from pooled section prefabs, one pool per Vehicles.Section name, placing each
 * section at the Connect child of the one before. Start builds a Start section carrying the
 * current vehicle, followed by five random sections. Each section-change request retires passed
 * sections and builds one more. After twenty builds it adds a Finish, then a Start for a random
 * unlocked vehicle not yet used. Turns alternate: while mDir is right, only neutral or left
 * sections are picked, and the reverse while it is left. A Fuel section follows every tenth random
 * build.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackBuilder : MonoBehaviour
{
  /// <summary>
  /// Builds before a vehicle change. Start, random, Fuel and Finish sections all count.
  /// </summary>
  const int kChangeCount = 20;
  /// <summary>
  /// Number of passed sections kept active before the oldest is deactivated.
  /// </summary>
  const int kDeactivateCount = 2;
  const int kStartCount = 5;
  /// <summary>
  /// Random builds between two Fuel sections.
  /// </summary>
  const int kMinFuelCount = 10;
  
  bool mIsFinished;
  /// <summary>
  /// Index into Vehicles.kNames and mVehicles. Its vehicle's mSection decides which pool new
  /// sections come from.
  /// </summary>
  int mCurrentVehicleIndex;
  int mFuelCount;
  int mSectionBuildCount;
  
  /// <summary>
  /// Unlocked vehicles still waiting for a stretch, not counting the start vehicle. Each vehicle
  /// change removes one.
  /// </summary>
  List<int> mActiveVehicleIndexes;
  /// <summary>
  /// Built sections, in track order, from the one being driven onward. Both section lookups depend
  /// on this order.
  /// </summary>
  List<Section> mActiveSections;
  List<Section> mInactiveSections;
  List<string> mPossibleSectionNames;
  /// <summary>
  /// Per-pool name lists, indexed like mSectionPools.
  /// </summary>
  List<List<string>> mLeftSectionNames;
  List<List<string>> mRightSectionNames;
  List<List<string>> mNeutralSectionNames;
  List<NoPool> mSectionPools;
  List<Vehicle> mVehicles;

  /// <summary>
  /// Starting at right makes the first random pick neutral or left.
  /// </summary>
  Section.Dir mDir;
  Track mTrack;

  /// <summary>
  /// Where the next section is placed, updated after each build to the pose of that section's
  /// Connect child.
  /// </summary>
  Quaternion mConnectRot;
  Vector3 mConnectPos;

  void Awake()
  {
    mDir = Section.Dir.kRight;
    mTrack = GetComponent<Track>();
    mActiveSections = new List<Section>();
    mPossibleSectionNames = new List<string>();
    mSectionPools = new List<NoPool>();
    mNeutralSectionNames = new List<List<string>>();
    mLeftSectionNames = new List<List<string>>();
    mRightSectionNames = new List<List<string>>();
    mInactiveSections = new List<Section>();
    mActiveVehicleIndexes = new List<int>();
    mVehicles = new List<Vehicle>();

    for (int idx = 0; idx < Vehicles.kNames.Length; ++idx)
    {
      GameObject obj = Resources.Load("Item/Vehicle/" 
        + Vehicles.kNames[idx]) as GameObject;
      mVehicles.Add(obj.GetComponent<Vehicle>());
    }

    // BuildSection indexes the pool and name lists by the vehicle's Section value cast to int.
    string[] sectionNames = System.Enum.GetNames(typeof(Vehicles.Section));
    for (int idx = 0; idx < sectionNames.Length; ++idx)
    {
      BuildSectionPool(sectionNames[idx]);
    }

    mCurrentVehicleIndex = Vehicles.sStartVehicleIndex;
    for (int idx = 0; idx < Vehicles.kNames.Length; ++idx)
    {
      if (idx != mCurrentVehicleIndex 
        && Vehicles.GetIsVehicleUnlocked(idx))
      {
        mActiveVehicleIndexes.Add(idx);
      }
    }
    
    mTrack.HandleSectionChangeRequest += OnSectionChangeRequest;
    mTrack.HandleNextSectionRequest += OnNextSectionRequest;
  }

  void Start()
  {
    // Passing true sets the VehicleSpawn locator to the current vehicle before activation, so
    // SectionItems spawns that vehicle.
    GameObject gameObject = BuildSection("Start", true);
    mTrack.FireStartSectionBuilt(gameObject.GetComponent<Section>());

    for (int loop = 0; loop < kStartCount; ++loop)
    {
      BuildRandomSection();
    }
  }

  void BuildRandomSection()
  {
    int sectionIdx = (int)mVehicles[mCurrentVehicleIndex].mSection;
    List<string> neutralSectionNames = mNeutralSectionNames[sectionIdx];
    List<string> leftSectionNames = mLeftSectionNames[sectionIdx];
    List<string> rightSectionNames = mRightSectionNames[sectionIdx];

    mPossibleSectionNames.Clear();
    // Only left and right are handled, because mDir starts at right and only ever changes to left
    // or right.
    switch (mDir)
    {
      case Section.Dir.kLeft:
        mPossibleSectionNames.AddRange(neutralSectionNames);
        mPossibleSectionNames.AddRange(rightSectionNames);
        break;
      case Section.Dir.kRight:
        mPossibleSectionNames.AddRange(neutralSectionNames);
        mPossibleSectionNames.AddRange(leftSectionNames);
        break;
    }

    BuildSection(mPossibleSectionNames[Random.Range(0, mPossibleSectionNames.Count)]);

    // Marks a turn that follows a straight. For example, with sections ending neutral then left,
    // the left section spawns its drift items. There must be more than two active sections.
    if (mActiveSections.Count > 2 
      && mActiveSections[mActiveSections.Count - 1].mDir != Section.Dir.kNeutral
      && mActiveSections[mActiveSections.Count - 2].mDir == Section.Dir.kNeutral)
    {
      mActiveSections[mActiveSections.Count - 1].FireSpawnDrift();
    }

    // Counts random builds. On the tenth, a Fuel section is added and the count starts over.
    mFuelCount++;

    if (mFuelCount >= kMinFuelCount)
    {
      BuildSection("Fuel");
      mFuelCount = 0;
    }
  }

  GameObject BuildSection(string inName, bool inIsSpawnVehicle = false)
  {
    int sectionIdx = (int)mVehicles[mCurrentVehicleIndex].mSection;
    // Pools follow the current vehicle, so after a vehicle change new sections come from another
    // pool.
    GameObject gameObject = mSectionPools[sectionIdx].GetGameObject(inName, true);
    Section section = gameObject.GetComponent<Section>();
    gameObject.transform.position = mConnectPos;
    gameObject.transform.rotation = mConnectRot;
   
    // The override must be set before FireActivate, because that is when SectionItems builds the
    // locator's item.
    if (inIsSpawnVehicle)
    {
      Transform vehicleSpawn = gameObject.transform.FindChild("VehicleSpawn");
      vehicleSpawn.GetComponent<ItemLocator>().mNameOverride = Vehicles.kNames[mCurrentVehicleIndex];
    }

    gameObject.SetActive(true);

    // Activating only after placement lets SectionItems position items at their final locator
    // poses.
    gameObject.GetComponent<Section>().FireActivate();
   
    Transform connect = gameObject.transform.FindChild("Connect");
    mConnectPos = connect.position;
    mConnectRot = connect.rotation;

    // The direction flips only when a section turns the opposite way; a neutral section keeps it.
    switch (mDir)
    {
      case Section.Dir.kLeft:
        if (section.mDir == Section.Dir.kRight) 
        { 
          mDir = Section.Dir.kRight;
        }
        break;
      case Section.Dir.kRight:
        if (section.mDir == Section.Dir.kLeft) 
        { 
          mDir = Section.Dir.kLeft;
        }
        break;
    }
    
    mActiveSections.Add(section);
    mSectionBuildCount++;

    return gameObject;
  }

  void BuildSectionPool(string inSectionName)
  {
    GameObject gameObject = new GameObject(inSectionName);
    NoPool pool = gameObject.AddComponent<NoPool>();
    pool.Init("Section/" + inSectionName);
    mSectionPools.Add(pool);

    // Start, Finish and Fuel are placed explicitly, so they stay out of the random lists.
    List<string> names = pool.GetPrefabNames();
    names.Remove("Start");
    names.Remove("Finish");
    names.Remove("Fuel");

    List<string> leftNames = new List<string>();
    List<string> rightNames = new List<string>();
    // Iterating backwards keeps RemoveAt from shifting names not yet visited. Each prefab is taken
    // from the pool only long enough to read its direction, then returned.
    for (int idx = names.Count - 1;idx >= 0; --idx)
    {
      gameObject = pool.GetGameObject(names[idx], true);
      Section section = gameObject.GetComponent<Section>();
      switch (section.mDir)
      {
        case Section.Dir.kLeft:
          leftNames.Add(names[idx]);
          names.RemoveAt(idx);
          break;
        case Section.Dir.kRight:
          rightNames.Add(names[idx]);
          names.RemoveAt(idx);
          break;
      }

      NoPoolInstance instance = gameObject.GetComponent<NoPoolInstance>();
      instance.ReturnToPool();
    }

    // The names left after removing the left and right ones are the neutral sections.
    mNeutralSectionNames.Add(names);
    mLeftSectionNames.Add(leftNames);
    mRightSectionNames.Add(rightNames);
  }

  /// <summary>
  /// Returns the section after the given one, or null if it is the last. The ref is left unchanged
  /// if the given section is not active.
  /// </summary>
  void OnNextSectionRequest(ref Section inNextSection, Section inCurrentSection)
  {
    for (int idx = 0; idx < mActiveSections.Count; ++idx)
    {
      if (inCurrentSection == mActiveSections[idx])
      {
        if (idx == mActiveSections.Count-1)
        {
          inNextSection = null;
          break;
        }

        inNextSection = mActiveSections[idx+1];
        break;
      }
    }
  }

  void OnSectionChangeRequest(ref Section inNextSection, Section inCurrentSection)
  {
    int index = 0;
    for (int idx = 0; idx < mActiveSections.Count; ++idx)
    {
      if (inCurrentSection == mActiveSections[idx])
      {
        if (idx == mActiveSections.Count-1)
        {
          return;
        }

        inNextSection = mActiveSections[idx+1];
        mInactiveSections.Add(inCurrentSection);
        // Drops the current section and every one before it, so the list again starts at the
        // section being entered.
        mActiveSections.RemoveRange(0, idx + 1);
        break;
      }
    }

    // Once every vehicle has had its stretch, no further sections are built or deactivated.
    if (mIsFinished)
    {
      return;
    }

    // Keeps two passed sections. When a third arrives, the oldest is deactivated, which returns it
    // to its pool.
    if (mInactiveSections.Count > kDeactivateCount)
    {
      mInactiveSections[0].FireDeactivate();
      mInactiveSections.RemoveAt(0);
    }

    BuildRandomSection();

    // The Finish and the new Start are placed one after the other at the connect point. The count
    // is reset before the Start is built, so the Start counts as one.
    if (mSectionBuildCount >= kChangeCount)
    {
      BuildSection("Finish");

      if (mActiveVehicleIndexes.Count > 0)
      {
        index = mActiveVehicleIndexes[Random.Range(0, mActiveVehicleIndexes.Count)];
        // Removing the chosen index gives each unlocked vehicle at most one stretch.
        mActiveVehicleIndexes.Remove(index);
        mCurrentVehicleIndex = index;
        mSectionBuildCount = 0;
        BuildSection("Start", true);
      }
      else
      {
        mIsFinished = true;
        Debug.Log("Track Finished");
      }
    }
  }
}
