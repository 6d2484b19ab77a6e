/*
 * Draws the mesh of each fired, non-colliding projectile every render pass, reading the active
 * list through the hub's request event. It does nothing without a camera or a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoFPSProjectilesRenderer : MonoBehaviour
{
	int mLayer;

	NoFPSProjectiles mProjectiles;

	void Awake()
	{
		mLayer = LayerMask.NameToLayer( "Default" );

		mProjectiles = GetComponent<NoFPSProjectiles>();
	}

	void OnRenderObject()
	{
		if(NoFPSCamera.sCamera == null){
			return;
		}

		List<NoFPSProjectilesPhysics.Projectile> lProjectiles = null;
		mProjectiles.RequestActiveProjectiles(ref lProjectiles);
		
		if(lProjectiles == null){
			return;
		}
		
		for(int i = 0; i < lProjectiles.Count; ++i){

			NoFPSProjectilesPhysics.Projectile lProjectile = lProjectiles[i];

			if(!lProjectile.mIsFired || lProjectile.mIsCollided)continue;

			// The position is interpolated from the segment start by velocity times render time
			// since the last fixed step, and the rotation faces along the segment.
			Graphics.DrawMesh(
				lProjectile.mDef.mMesh, 
				lProjectile.mPos0 + lProjectile.mVelocity * lProjectile.mUpdateT, 
				Quaternion.LookRotation(lProjectile.mPos1 - lProjectile.mPos0, Vector3.up), 
				lProjectile.mDef.mMaterial, 
				mLayer, 
				NoFPSCamera.sCamera, 
				0, 
				null, 
				false, 
				false, 
				false
			);
		}
	}
}
