/*
 * Spawns pooled items at the ItemLocator children of a section: non-drift locators on activation,
 * drift locators on request. Default items are tracked and returned to the pool on deactivation. A
 * vehicle item is only remembered, so that vehicle requests can hand it out. A section with no
 * locators subscribes to none of these events.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectionItems : MonoBehaviour 
{
  NoPool mItemPool;
  GameObject mVehicleGO;

  List<NoPoolInstance> mActiveGameObjects;
  List<ItemLocator> mLocators;

  void Awake()
  {
    // Looks up, by absolute path, a root scene object named ItemPool.
    mItemPool = transform.Find("/ItemPool").GetComponent<NoPool>();
    mActiveGameObjects = new List<NoPoolInstance>();
    mLocators = new List<ItemLocator>();

    for (int idx = 0; idx < transform.childCount; ++idx)
    {
      ItemLocator locator = transform.GetChild(idx).GetComponent<ItemLocator>();
      if (locator != null)
      {
        mLocators.Add(locator);
      }
    }

    if (mLocators.Count == 0)
    {
      return;
    }

    Section section = GetComponent<Section>();

    section.HandleActivate += OnActivate;
    section.HandleDeactivate += OnDeactivate;
    section.HandleVehicleGameObjectRequest += OnVehicleRequest;
    section.HandleSpawnDrift += OnSpawnDrift;
  }

  void Build(ItemLocator inLocator)
  {
    GameObject gameObject = null;
    string name = inLocator.GetName();
    if (name == string.Empty)
    {
      return;
    }

    // A probability of 1 or more always spawns. For example, 0.3 spawns only when the roll is at
    // most 0.3, about 30% of the time.
    if (inLocator.mProbability < 1.0f
      && Random.Range(0.0f, 1.0f) > inLocator.mProbability)
    {
      return;
    }

    gameObject = mItemPool.GetGameObject(name, true);

    Transform trans = null;
    // With no alternative transforms, the locator's own pose is used; otherwise one of them is
    // picked uniformly.
    if (inLocator.mRandomTransforms.Length == 0)
    {
      trans = inLocator.transform;
    }
    else
    {
      trans = inLocator.mRandomTransforms[Random.Range(0, inLocator.mRandomTransforms.Length)];
    }

    if (trans != null)
    {
      gameObject.transform.position = trans.position;
      gameObject.transform.rotation = trans.rotation;
    }

    gameObject.SetActive(true);

    Item item = gameObject.GetComponent<Item>();
    if (item != null)
    {
      item.Randomize();
    }

    // Drift items match no case here, so this list only ever holds default items.
    switch (inLocator.mType)
    {
      case ItemLocator.Type.kDefault:
        mActiveGameObjects.Add(gameObject.GetComponent<NoPoolInstance>());
        break;
      case ItemLocator.Type.kVehicle:
        mVehicleGO = gameObject;
        break;
    }
  }

  void OnActivate()
  {
    for (int idx = 0; idx < mLocators.Count; ++idx)
    {
      if (mLocators[idx].mType != ItemLocator.Type.kDrift) 
      {
        Build(mLocators[idx]);
      }
    }
  }

  void OnDeactivate()
  {
    for (int idx = 0; idx < mActiveGameObjects.Count; ++idx)
    {
      mActiveGameObjects[idx].ReturnToPool();
    }

    mActiveGameObjects.Clear();
    // Only the reference is cleared; the vehicle object is not returned to the pool here.
    mVehicleGO = null;
  }

  void OnSpawnDrift()
  {
    for (int idx = 0; idx < mLocators.Count; ++idx)
    {
      if (mLocators[idx].mType == ItemLocator.Type.kDrift)
      {
        Build(mLocators[idx]);
      }
    }
  }

  void OnVehicleRequest(ref GameObject inT)
  {
    // Gives the vehicle built at the last activation, or null if none was built or the section has
    // been deactivated since.
    inT = mVehicleGO;
  }
}
