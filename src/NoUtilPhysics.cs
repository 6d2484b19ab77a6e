using UnityEngine;

public static class NoUtilPhysics
{
	public static void AddForce( Vector3 inForce, ForceMode inForceMode, ref Vector3 inBodyVelocity, float inBodyMass = 1f)
	{			
		// Acceleration and VelocityChange ignore mass; Force and Acceleration scale by the fixed
		// timestep, so apply once per physics step. Mass must be nonzero.
		switch(inForceMode)
		{
			case(ForceMode.Acceleration): inBodyVelocity += inForce * Time.fixedDeltaTime; break;
			case(ForceMode.Force): inBodyVelocity += ( inForce / inBodyMass) * Time.fixedDeltaTime; break;
			case(ForceMode.Impulse): inBodyVelocity += ( inForce / inBodyMass); break;
			case(ForceMode.VelocityChange): inBodyVelocity += inForce; break;
		}				
	}
	
	static float BoxVolume( Vector3 size) { return size.x * size.y * size.z; }
	static float CylinderVolume( float h, float r) { return (h * (r * r) * Mathf.PI); }
	static float CapsuleVolume(float h, float r) { 
		float h1 = (h - (r*2f)); 
		float v1 = SphereVolume( r);
		// A height of at most twice the radius leaves only the sphere. Example: height 4, radius 1
		// gives about 4.19 + 6.28 = 10.47.
		if(h1> 0f){ float v2 = CylinderVolume( h1, r); return v1 + v2; }
		return v1; 
	}
	public static float GetVolumeMass( Transform inRoot,float inDensity = 1f)
	{
		Collider[] cols = inRoot.GetComponentsInChildren<Collider>();
		float vol = 0f;
		// Only the root's local scale is applied, not each child's; mesh colliders use their world bounds.
		for(int i=0; i < cols.Length;i++){ vol += GetVolume(cols[i],inRoot.localScale); }			
		return vol * inDensity; 		
	}
	static float GetVolume( Collider c, Vector3 scale)
	{
		if(c is BoxCollider) return BoxVolume(Vector3.Scale((c as BoxCollider).size,scale));			
		else if(c is MeshCollider) return BoxVolume(c.bounds.extents*2f);			
		// Radii take the largest scale, as a sphere stays round however its transform is scaled.
		float maxScale = Mathf.Max(scale.x, scale.y, scale.z);
		if(c is SphereCollider) return SphereVolume((c as SphereCollider).radius * maxScale);			
		// direction 0, 1 or 2 picks the x, y or z scale for the capsule's length axis.
		if(c is CapsuleCollider){ CapsuleCollider cc = (c as CapsuleCollider); return CapsuleVolume(cc.height * scale[cc.direction],cc.radius * maxScale); }			
		if(c is CharacterController){ CharacterController cc = (c as CharacterController); return CapsuleVolume(cc.height * scale.y,cc.radius * maxScale); }
		Debug.Log( "Invalid attempt to get volume of " + c.GetType().Name, c.gameObject);
		return 0f;
	}
	static float SphereVolume( float r) { return (r*r*r) * Mathf.PI * (4f/3f); }

	public class SphereCollisionResults
	{
		public Vector3 mContactPosA;
		public Vector3 mContactPosB;

		public Vector3 mPosA;
		public Vector3 mPosB;
		
		public Vector3 mVelA;
		public Vector3 mVelB;
		
		public Vector3 mVelVecA;
		public Vector3 mVelVecB;
	}
	 
	/// <summary>
	/// Velocities are per-call displacements, so each sphere ends at position plus velocity. On
	/// false, mPosA and mPosB hold those end positions and the velocities are unchanged.
	/// </summary>
	public static bool SphereCollision
	( 
		Vector3 inSphereAPos0, Vector3 inSphereAVel, Vector3 inSphereBPos0, Vector3 inSphereBVel,
		float inRadiusA, float inRadiusB, 
		float inMassA, float inMassB, 
		ref SphereCollisionResults inResults, float inElastic = 1f
	)
	{	
		// Coincident centers give no contact normal, so A is first nudged along its own velocity.
		if(inSphereAPos0 == inSphereBPos0) inSphereAPos0 += inSphereAVel.normalized * 0.0001f;
		
		float distance = Vector3.Distance(inSphereAPos0,inSphereBPos0);
		// Overlapping spheres, or ones within the 0.001 skin, are pushed apart half each along the
		// center line.
		if ( distance < inRadiusA + inRadiusB + 0.001f)
		{
			Vector3 nd = Vector3.Normalize(inSphereBPos0 - inSphereAPos0);
		
			float depenetration = (inRadiusA + inRadiusB + 0.001f) - distance;
			inSphereAPos0 += (nd * (depenetration * -0.5f));
			inSphereBPos0 += (nd * (depenetration *  0.5f));
			distance = inRadiusA + inRadiusB + 0.001f;
		}
		
		inResults.mPosA = inSphereAPos0 + inSphereAVel;
		inResults.mPosB = inSphereBPos0 + inSphereBVel;
		
		inResults.mVelA = inSphereAVel;
		inResults.mVelB = inSphereBVel;
		
		Vector3 endPosA = inResults.mPosA; // for penetraiton case		
		Vector3 endPosB = inResults.mPosB; // for penetraiton case
		// Shift A's end position by B's displacement, so the test runs in B's frame with B at rest
		// and A moving by the relative displacement.
		inResults.mPosA -= (inResults.mPosB - inSphereBPos0);
		float radii = (inRadiusA + inRadiusB);
		distance -= radii; 
		
		float numDistance = Vector3.Distance(inSphereAPos0,inResults.mPosA);
		// A relative travel shorter than the surface gap cannot reach B this step.
		if(numDistance < distance)
		{
			inResults.mPosA = endPosA; return false; // must be there
		}
				
		Vector3 normalizedPosARay = Vector3.Normalize(inResults.mPosA - inSphereAPos0);
		Vector3 centerDifferenceBF = inSphereBPos0 - inSphereAPos0;
		
							
		float dot = Vector3.Dot(normalizedPosARay,centerDifferenceBF);		
		if(dot <= 0f)
		{
			inResults.mPosA = endPosA; return false; // must be ahead
		}
		
		float i1 = centerDifferenceBF.magnitude;
		float i2 = i1 * i1;
		float i3 = dot * dot;
		float i4 = i2 - i3;
		float i5 = radii * radii;
		
		// i4 is the squared distance from B's center to A's path; at or beyond the squared sum of
		// radii, the path never touches B.
		if(i4 >= i5)
		{			
			inResults.mPosA = endPosA; return false;
		}
		
		//pythagorean, arsinus
		
		float h2 = i5 - i4;
		if(h2 < 0f)
		{			
			inResults.mPosA = endPosA; return false; // float close?
		}
		
		// Distance along the path to first contact. Example: B's center 5 straight ahead and radii
		// summing to 2 give 5 - 2 = 3.
		float distanceTravelResult = dot - Mathf.Sqrt( h2);
		
		/*refer to following sketch
		---Distance Travel ---
		A ------------/   \-----B---------/  \-----C
			Radii * 2		Radii * 2		Radii * 2
									
		So what we want is to find distance travelled
		before A just hits B.*/
		
		float distanceRay = Vector3.Distance(inSphereAPos0,inResults.mPosA);
		if(distanceRay < distanceTravelResult)
		{			
			//sphere is going to miss the target
			inResults.mPosA = endPosA; return false; 
		}
		
		float distanceRay2 = Vector3.Distance(inSphereAPos0,inResults.mPosA);
		inResults.mPosA = inSphereAPos0 + normalizedPosARay * distanceTravelResult;
		
		// Fraction of this step used before contact, applied to both spheres so they meet at the
		// same moment.
		float distanceScale = (distanceTravelResult / distanceRay2);
		 
		//all results 
		inResults.mPosA = inSphereAPos0 + ((endPosA - inSphereAPos0) * (distanceScale));
		inResults.mPosB = inSphereBPos0 + ((inResults.mPosB - inSphereBPos0) * (distanceScale));

		inResults.mVelA = inSphereAVel; 
		inResults.mVelB = inSphereBVel; 		
		
		//world velocity by impact direction		
		Vector3 normalizedXYZ = (Vector3.Normalize(inResults.mPosB - inResults.mPosA));
		Vector3 posA4 = ((endPosA - inResults.mPosA));
		Vector3 posB4 = ((endPosB - inResults.mPosB));
		
		float scalarForceA = Vector3.Dot( posA4,normalizedXYZ);
		float scalarForceB = Vector3.Dot( posB4,normalizedXYZ);
		 
		//https://gamedev.stackexchange.com/questions/20516/ball-collisions-sticking-together
		float mab = 2f * (scalarForceA - scalarForceB) / (inMassA + inMassB);
		posA4 -= (mab * inMassB  * normalizedXYZ);
		posB4 += (mab * inMassA  * normalizedXYZ);
		
		//echo magnitude to vector				
		float m4 = inSphereAVel.magnitude;
		float m5 = inSphereBVel.magnitude;
		float m6 = m4 + m5;
		
		float lm1 = posA4.magnitude;
		float lm2 = posB4.magnitude;
		float lm3 = lm1 / (lm1 + lm2);
		float lm4 = (1f - lm3);
		
		inResults.mVelA = posA4;
		inResults.mVelB = posB4;
		
		inResults.mVelVecA = posA4.normalized;
		inResults.mVelVecB = posB4.normalized;
		
		//due to sampled approach onto sphere, it is rather a prediction bounce instead of interpretation
		//therefore i must add some damping to final position transforms in order to contain the free flying velocities
		//scale by paths not expended
		inResults.mPosA += inResults.mVelVecA * ((m6) * lm3 * (1f - distanceScale));
		inResults.mPosB += inResults.mVelVecB * ((m6) * lm4 * (1f - distanceScale));
			
		//set real impact velocity only, not fake pulses that merge into momentum resolve
		inResults.mVelA = inResults.mVelVecA * ((m6) * lm3);
		inResults.mVelB = inResults.mVelVecB * ((m6) * lm4 );
		
		// Elasticity 0 leaves both spheres with their average velocity; 1 keeps the bounce
		// unchanged.
		inElastic = Mathf.Clamp( inElastic, 0f,1f);
		if(inElastic != 1f)
		{
			//bounce off until limit on that sphere
			Vector3 averageWorldVelocityHit = (inResults.mVelA + inResults.mVelB) * 0.5f;
			inResults.mVelA = Vector3.Lerp(averageWorldVelocityHit, inResults.mVelA, inElastic);
			inResults.mVelB = Vector3.Lerp(averageWorldVelocityHit, inResults.mVelB, inElastic);
		}
		
		return true;
	}
}
