/*
 * Simulates pooled projectiles as straight segments stepped each fixed update, raycasting each
 * segment for hits. OnFireProjectile, reached through the hub's fire event, takes a projectile
 * from the inactive pool or makes a new one and appends it to the active list. FixedUpdate
 * raycasts from mPos0 to mPos1, resolves hitboxes, speed loss, ricochet and stopping, then
 * advances the segment under gravity. Stopped or expired projectiles go back to the pool. Update
 * accumulates frame time since the last fixed step so drawing can interpolate, and origin-shift
 * events move every active segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoFPSProjectilesPhysics : MonoBehaviour
{
	int mCollisionMask;
	int mGroundLayer;

	RaycastHit[] mHits;

	List<Projectile> mActiveProjectiles;
	List<Projectile> mInactiveProjectiles;

	NoFPSProjectiles mNoFPSProjectiles;

	Transform mHelperTrans;

	public class Projectile
	{
		public bool mIsFired;
		public bool mIsCollided;

		public float mSpeed;
		public float mLife;
		public float mMinSpeed;
		public float mUpdateT;
		public float mReleaseTime;

		public int mActorId;

		public NoFPSProjectileDef mDef;

		public Quaternion mRot;

		public Vector3 mPos0;
		public Vector3 mPos1;
		public Vector3 mReleaseVel;
		public Vector3 mVelocity;
	}

	public struct HitInfo
	{
		public float mProjectileMass;
		public float mProjectileSpeed;
		public float mDamage;
		
		public int mActorInstanceId;
		public int mColliderInstanceId;
		public int mColliderTransInstanceId;
		
		public Quaternion mProjectileRot;
		public Vector3 mPos;
		public Vector3 mDir;
	}

	void Awake()
	{
		// Eight slots cap how many hits one segment raycast can report; further hits along the
		// segment are not returned.
		mHits = new RaycastHit[8];

		mNoFPSProjectiles = GetComponent<NoFPSProjectiles>();

		mCollisionMask = LayerMask.GetMask(new [] { "Hitbox", "Ground" } );
		mGroundLayer = LayerMask.NameToLayer( "Ground" );

		mActiveProjectiles 		= new List<Projectile>();
		mInactiveProjectiles 	= new List<Projectile>();	

		GameObject lObj = new GameObject("Helper");

		NoUtil.Parent(transform, lObj.transform, true);
		mHelperTrans = lObj.transform;

		mNoFPSProjectiles.HandleFireProjectile += OnFireProjectile;
		mNoFPSProjectiles.HandleCollisionMask += OnCollisionMask;
		mNoFPSProjectiles.HandleActiveProjectilesRequest += OnActiveProjectilesRequest;

		NoFPSOrigin.HandleOriginShift += OnOriginShift;
	}

	void FixedUpdate()
	{
		Vector3 lOriginShift = Vector3.zero;

		for(int i = 0; i < mActiveProjectiles.Count; ++i){

			Projectile lProjectile = mActiveProjectiles[i];
			// This is reset here and advanced in Update, so mUpdateT is the render time elapsed
			// since this fixed step, used to interpolate drawing.
			lProjectile.mUpdateT = 0f;
			lProjectile.mLife -= Time.fixedDeltaTime;

			bool lIsProjectileActive;

			if(lProjectile.mLife > 0f){

				lIsProjectileActive = true;
				Vector3 lDir = Vector3.Normalize(lProjectile.mPos1 - lProjectile.mPos0);
				float lDis = Vector3.Distance(lProjectile.mPos1, lProjectile.mPos0);

				// On the first step after release, both ends move by the shooter's velocity times
				// the time since firing. For example, release velocity (0,0,5) with 0.02 s elapsed
				// shifts the segment by (0,0,0.1).
				if(!lProjectile.mIsFired){
					lProjectile.mIsFired = true;
					lOriginShift = lProjectile.mReleaseVel * (Time.time - lProjectile.mReleaseTime);
					lProjectile.mPos0 += lOriginShift;
					lProjectile.mPos1 += lOriginShift;
				}

				int lHits = Physics.RaycastNonAlloc(lProjectile.mPos0, lDir, mHits, lDis, mCollisionMask, QueryTriggerInteraction.Ignore);
				// The hits come unordered; nearest first, so they are taken in the order reached.
				System.Array.Sort(mHits, 0, lHits, Comparer<RaycastHit>.Create((a, b) => a.distance.CompareTo(b.distance)));

				if(lHits > 0)
				{
					lProjectile.mIsCollided = true;

					Vector3 lReflectDir;
					float lDot, lRand;

					for(int j = 0; j < lHits; ++j)
					{
						//hit callback
						NoFPSProjectileHitbox lHitbox = mHits[j].collider.transform.root.GetComponent<NoFPSProjectileHitbox>();
						
						//unusual project setup, was hitting
						if(lHitbox == null && mHits[j].collider != null && mHits[j].collider.transform.parent != null && mHits[j].collider.transform.parent != mHits[j].collider.transform.root){
							lHitbox = mHits[j].collider.transform.parent.GetComponent<NoFPSProjectileHitbox>();
						}
						
						//have to check hitbox transform
						if(lHitbox == null){
							lHitbox = mHits[j].collider.GetComponent<NoFPSProjectileHitbox>();
						}
						
						//do hit
						if(lHitbox != null){
							
							HitInfo lHitInfo = new HitInfo();	
							lHitInfo.mActorInstanceId = lProjectile.mActorId;
							lHitInfo.mColliderInstanceId = mHits[j].collider.GetInstanceID();
							lHitInfo.mColliderTransInstanceId = mHits[j].collider.transform.GetInstanceID();							
							// Damage is speed times mass: speed 300 and mass 0.01 give 3.
							lHitInfo.mDamage = lProjectile.mSpeed * lProjectile.mDef.mMass;
							lHitInfo.mPos = mHits[j].point;
							lHitInfo.mProjectileMass = lProjectile.mDef.mMass;
							lHitInfo.mProjectileRot = lProjectile.mRot;
							lHitInfo.mProjectileSpeed = lProjectile.mSpeed;
							lHitInfo.mDir = lDir;
							
							lHitbox.FireHit(lHitInfo);

							// Speed after passing a hitbox drops by drag divided by mass, and the
							// direction is kept. For example, mass 2, speed 100 and drag 40 give
							// (200-40)/2 = 80.
							lProjectile.mSpeed = (lProjectile.mDef.mMass * lProjectile.mVelocity.magnitude - lHitbox.mDrag) / lProjectile.mDef.mMass;
							lProjectile.mVelocity = lDir * lProjectile.mSpeed;
						}

						lReflectDir = Vector3.Reflect(lDir, mHits[j].normal);
						
						lDot = Vector3.Dot(lDir, lReflectDir);

						// A positive dot means the reflection stays within 90 degrees of travel, a
						// glancing hit, so the projectile ricochets; steeper hits keep their
						// direction.
						if(lDot > 0f){

							// Blends a random fraction, up to mRicochetRange, from the incoming
							// toward the reflected direction, then jitters pitch and yaw by up to
							// mRicochetDeviation degrees through the helper transform.
							mHelperTrans.forward = Vector3.Lerp(lDir, lReflectDir, Random.Range(0f, lProjectile.mDef.mRicochetRange));

							lRand = lProjectile.mDef.mRicochetDeviation;
							mHelperTrans.Rotate(Random.Range(-lRand, lRand), Random.Range(-lRand, lRand), 0f, Space.Self);

							lDir = mHelperTrans.forward;

							lProjectile.mVelocity = lDir * lProjectile.mSpeed;
							// The next segment starts at the hit point, not behind the surface.
							lProjectile.mPos1 = mHits[j].point;
						}

						// Ground stops the projectile unless its direction now points away from
						// the surface, as after a ricochet.
						if(mHits[j].collider.gameObject.layer == mGroundLayer && Vector3.Dot(lDir, mHits[j].normal) <= 0f){

							lIsProjectileActive = false;
						}

						if(lProjectile.mSpeed <= lProjectile.mMinSpeed){

							lIsProjectileActive = false;
						}

						// A stop or a ricochet leaves the segment, so hits beyond this one are not reached.
						if(!lIsProjectileActive || lDot > 0f){
							break;
						}
					}

				}else{

					lProjectile.mIsCollided = false;
				}

				// Gravity is added to the vertical velocity before stepping, and the old end
				// becomes the new start so consecutive segments join.
				if(lIsProjectileActive){

					lProjectile.mVelocity.y += lProjectile.mDef.mGravity * Time.fixedDeltaTime;
					lProjectile.mPos0 = lProjectile.mPos1;
					lProjectile.mPos1 += lProjectile.mVelocity * Time.fixedDeltaTime;
				}

			}else{

				lIsProjectileActive = false;
			}

			// Removing at i shifts the next item into i, so the index steps back to avoid skipping
			// it.
			if(!lIsProjectileActive)
			{
				mActiveProjectiles.RemoveAt(i);
				mInactiveProjectiles.Add(lProjectile);
				--i;
			}
		}
	}

	void OnActiveProjectilesRequest(ref List<Projectile> inT)
	{
		// Hands back the live list itself, so the renderer reads the same list FixedUpdate
		// changes.
		inT = mActiveProjectiles;
	}

	void OnCollisionMask(int inT)
	{
		mCollisionMask = inT;
	}

	void OnDrawGizmos()
	{
		if(mActiveProjectiles == null)return;

		Gizmos.color = Color.red;

		for(int i = 0; i < mActiveProjectiles.Count; ++i){

			if(mActiveProjectiles[i].mIsFired)
			{
				Gizmos.DrawLine(mActiveProjectiles[i].mPos0, mActiveProjectiles[i].mPos1);
				Gizmos.DrawWireSphere(mActiveProjectiles[i].mPos0 + mActiveProjectiles[i].mVelocity * mActiveProjectiles[i].mUpdateT, 0.1f);
			}
		}
	}

	void OnDestroy()
	{
		NoFPSOrigin.HandleOriginShift -= OnOriginShift;
	}

	void OnFireProjectile(NoFPSProjectileDef inDef, int inActorId, Vector3 inActorVel, Vector3 inPos, Quaternion inRot){

		Projectile lProjectile;

		// Reuses pooled objects first, overwriting their state below.
		if(mInactiveProjectiles.Count > 0){
			lProjectile = mInactiveProjectiles[0];
			mInactiveProjectiles.RemoveAt(0);
		}else{
			lProjectile = new Projectile();
		}

		lProjectile.mDef = inDef;
		lProjectile.mActorId = inActorId;
		lProjectile.mLife = inDef.mLife;
		lProjectile.mSpeed = inDef.mSpeed;
		lProjectile.mMinSpeed = inDef.mMinSpeed;
		lProjectile.mReleaseVel = inActorVel;
		lProjectile.mVelocity = inRot * Vector3.forward * lProjectile.mSpeed;
		lProjectile.mVelocity += lProjectile.mReleaseVel;
		lProjectile.mPos0 = inPos;
		// The first segment runs along the aim direction for one fixed step at the combined speed;
		// for example, speed 100 and a step of 0.02 give a 2-unit segment.
		lProjectile.mPos1 = lProjectile.mPos0 + (inRot * Vector3.forward * (lProjectile.mVelocity.magnitude * Time.fixedDeltaTime));
		lProjectile.mRot = inRot;
		lProjectile.mReleaseTime = Time.time;
		lProjectile.mIsFired = false;
		lProjectile.mUpdateT = 0f;

		mActiveProjectiles.Add(lProjectile);
	}

	void OnOriginShift(Vector3 inShift)
	{
		for(int i = 0; i < mActiveProjectiles.Count; ++i){
			// Moving both ends keeps the segment's length and direction while following the
			// shifted origin.
			mActiveProjectiles[i].mPos0 += inShift;
			mActiveProjectiles[i].mPos1 += inShift;
		}
	}

	void Update()
	{
		for(int i = 0; i < mActiveProjectiles.Count; ++i){
			// Only fired projectiles accumulate time, since unfired ones are not drawn.
			if(mActiveProjectiles[i].mIsFired)
			{
				mActiveProjectiles[i].mUpdateT += Time.deltaTime;
			}
		}
	}
}
