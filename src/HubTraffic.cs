/*
 * Keeps ambient traffic moving around the hub by drawing from a pool with one instance of each
 * vehicle in Vehicles.kNames. Awake builds the pool as inactive objects and collects the spawn
 * points under "Traffic" by child name: land, sky and water. SpawnTraffic moves a random inactive
 * vehicle to a random spawn point of its own type every 1 to 4 seconds. Update drives active
 * vehicles forward and returns them to the pool once they pass outside x = ±25.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HubTraffic : MonoBehaviour
{
	class TrafficVehicle
	{
		public float mSpeed;
		public GameObject mGo;
		public Vehicles.Type mType;

		public TrafficVehicle(GameObject inGo, Vehicles.Type inType)
		{
			mGo = inGo;
			mType = inType;
			// Pooled vehicles start hidden until SpawnTraffic takes them.
			inGo.SetActive(false);
		}
	}

	List<TrafficVehicle> mActiveVehicles;
	List<TrafficVehicle> mInactiveVehicles;
	List<Transform> mLandSpawns;
	List<Transform> mSkySpawns;
	List<Transform> mWaterSpawns;

	void Awake()
	{
		mActiveVehicles = new List<TrafficVehicle>();
		mInactiveVehicles = new List<TrafficVehicle>();
		mLandSpawns = new List<Transform>();
		mSkySpawns = new List<Transform>();
		mWaterSpawns = new List<Transform>();
		
		// Traffic
		//--------------------//

		GameObject go;
		GameObject goSource;
		Vehicle v;

		for (int i = 0; i < Vehicles.kNames.Length; ++i)
		{
			goSource = Resources.Load("Item/Vehicle/" + Vehicles.kNames[i]) as GameObject;
			go = Instantiate(goSource);
			v = go.GetComponent<Vehicle>();
			mInactiveVehicles.Add(new TrafficVehicle(go, v.mType));
		}
		
		// Spawns
		//--------------------//

		Transform trafficTrans;
		trafficTrans = transform.FindChild("Traffic");
		string name = string.Empty;

		for (int i = 0; i < trafficTrans.childCount; ++i)
		{
			name = trafficTrans.GetChild(i).name;

			// Children are sorted only by exact name; any other child is ignored. A vehicle type
			// that has no matching spawn child cannot be placed, because indexing an empty list
			// throws.
			if (name == "Spawn")
			{
				mLandSpawns.Add(trafficTrans.GetChild(i));
			}
			else if (name == "SpawnSky")
			{
				mSkySpawns.Add(trafficTrans.GetChild(i));
			}
			else if (name == "SpawnWater")
			{
				mWaterSpawns.Add(trafficTrans.GetChild(i));
			}
		}

		//--------------------//

		StartCoroutine(SpawnTraffic());
	}

	IEnumerator SpawnTraffic()
	{
		Transform spawnTrans = null;

		while (enabled)
		{
			if (mInactiveVehicles.Count > 0)
			{
				// When every vehicle is active, this round spawns nothing and only waits.
				TrafficVehicle tv = mInactiveVehicles[Random.Range(0, mInactiveVehicles.Count)];
				mInactiveVehicles.Remove(tv);
				mActiveVehicles.Add(tv);

				tv.mGo.SetActive(true);

				switch (tv.mType)
				{
				case Vehicles.Type.kLand:
					spawnTrans = mLandSpawns[Random.Range(0, mLandSpawns.Count)];
					break;
					
				case Vehicles.Type.kWater:
					spawnTrans = mWaterSpawns[Random.Range(0, mWaterSpawns.Count)];
					break;
					
				case Vehicles.Type.kSky:
					spawnTrans = mSkySpawns[Random.Range(0, mSkySpawns.Count)];
					break;
				}

				// Integer Random.Range leaves out the upper bound, so speeds are whole numbers
				// from 15 to 24, and the wait below is 1 to 4 seconds.
				tv.mSpeed = Random.Range(15, 25);
				tv.mGo.transform.rotation = spawnTrans.rotation;
				tv.mGo.transform.position = spawnTrans.position;
			}

			yield return new WaitForSeconds(Random.Range(1, 5));
		}
	}

	void Update()
	{
		TrafficVehicle tv;

		// Iterating backward lets vehicles be removed from mActiveVehicles during the loop without
		// skipping the next one.
		for (int i = mActiveVehicles.Count - 1; i >= 0; --i)
		{
			tv = mActiveVehicles[i];
			tv.mGo.transform.Translate(0.0f, 0.0f, tv.mSpeed * Time.deltaTime, Space.Self);
			
			if (tv.mGo.transform.position.x < -25.0f ||
				tv.mGo.transform.position.x > 25.0f)
			{
				// The vehicle is reset to the origin before it goes back into the pool.
				tv.mGo.transform.position = Vector3.zero;
				tv.mGo.SetActive(false);
				mActiveVehicles.Remove(tv);
				mInactiveVehicles.Add(tv);
			}
		}
	}
}
