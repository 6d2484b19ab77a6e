/*
 * Hub between firing code and the projectile simulation. The physics component subscribes to these
 * events, and each Fire or Request method does nothing if no handler is subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoFPSProjectiles : MonoBehaviour
{
	public delegate void OnAction<T>(T inT);
	public delegate void OnAction<T,U,V,W,X>(T inT, U inU, V inV, W inW, X inX);
	/// <summary>
	/// The argument is passed by reference so a handler can replace the caller's variable, which is
	/// how the active list is handed back.
	/// </summary>
	public delegate void OnRequest<T>(ref T inT);

	public event OnAction<int> HandleCollisionMask;
	public event OnAction<NoFPSProjectileDef,int,Vector3,Vector3,Quaternion> HandleFireProjectile;
	public event OnRequest<List<NoFPSProjectilesPhysics.Projectile>> HandleActiveProjectilesRequest;

	static NoFPSProjectiles sInstance;

	public void FireCollisionMask(int inMask){
		if(HandleCollisionMask != null){
			HandleCollisionMask(inMask);
		}
	}

	public void FireProjectile(NoFPSProjectileDef inDef, int inActorId, Vector3 inActorVel, Vector3 inReleasePos, Quaternion inReleaseRot){
		if(HandleFireProjectile != null){
			HandleFireProjectile(inDef, inActorId, inActorVel, inReleasePos, inReleaseRot);
		}
	}

	public void RequestActiveProjectiles(ref List<NoFPSProjectilesPhysics.Projectile> inProjectiles){
		if(HandleActiveProjectilesRequest != null){
			HandleActiveProjectilesRequest(ref inProjectiles);
		}
	}

	/// <summary>
	/// Builds the object on first use. The hub component is added before the physics component so
	/// that the physics Awake, which runs during AddComponent, finds the hub with GetComponent and
	/// subscribes.
	/// </summary>
	public static NoFPSProjectiles Instance(){
		if(sInstance == null){
			GameObject lObj = new GameObject("NoFPSProjectiles");
			sInstance = lObj.AddComponent<NoFPSProjectiles>();
			lObj.AddComponent<NoFPSProjectilesPhysics>();
			lObj.AddComponent<NoFPSProjectilesRenderer>();
		}
		return sInstance;
	}
}
