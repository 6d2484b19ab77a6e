/*
 * Lets a client ask the server to load a prefab from Resources by name, instantiate it and
 * network-spawn it. The server raises HandleSpawn, and an RPC hands the spawned object to any
 * callback that Spawn stored on a client instance.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NoClientSpawn : NetworkBehaviour {

	public delegate void OnAction<T> (T inT);

	public event OnAction<GameObject> HandleSpawn;

	OnAction<GameObject> mSpawnCallback;

	#region COMMANDS

	[Command]
	void CmdSpawn (string inName) {
		GameObject prefab = Resources.Load (inName) as GameObject;
		// Prefabs without a NetworkIdentity are dropped before spawning, so no event or RPC fires
		// for them.
		if (prefab == null || prefab.GetComponent<NetworkIdentity> () == null) {
			return;
		}

		GameObject go = Instantiate (prefab);

		NetworkServer.Spawn (go);

		RpcOnSpawned (go);

		if (HandleSpawn != null) {
			HandleSpawn (go);
			mSpawnCallback = null;
		}
	}

	#endregion

	#region PUBLIC API

	public void Spawn (string inT, OnAction<GameObject> inCallback) {
		// The callback is stored before the command is sent so that the RPC reply can find it; a
		// second Spawn before the reply replaces the first callback.
		mSpawnCallback = inCallback;

		CmdSpawn (inT);
	}

	#endregion

	#region RPC

	[ClientRpc]
	void RpcOnSpawned (GameObject inGo) {
		if (mSpawnCallback != null) {
			mSpawnCallback (inGo);
			mSpawnCallback = null;
		}
	}

	#endregion
}
