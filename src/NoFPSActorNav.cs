/*
 * Drives a separate, unparented NavMeshAgent object as a path guide for the actor. Goals and warps
 * arrive through actor events in world space and are shifted by NoFPSOrigin.offset into the
 * agent's space, then shifted back when reported. A ManualUpdate registered with NoUpdate sets a
 * new destination whenever the agent has no path, cutting long goals into 10 m hops. It also
 * counts travel time against a budget derived from distance and speed, which flags the actor as
 * stuck.
 */
using UnityEngine;
using UnityEngine.AI;

public class NoFPSActorNav : MonoBehaviour
{
	public enum AvoidancePriority
	{
		kTier0 = 0,
		kTier1 = 1,
		kTier2 = 2,
		kTier3 = 3,
		kTier4 = 4,
		kTier5 = 5,
		kTier6 = 6,
		kTier7 = 7,
		kTier8 = 8,
		kTier9 = 9,
		kTier10 = 10
	}

	public struct Info
	{
		public float mAccel;

		public float mSpeed;

		public Quaternion mRot;

		public Vector3 mNavAgentWorldPos;

		public Vector3 mGoalWorldPos;
	}

	private const float kMaxStuckTime = 1f;

	/// <summary>
	/// Used both as the NoUpdate interval and as the amount added to mTravelTime per ManualUpdate.
	/// </summary>
	private const float kManualUpdateTime = 0.1f;

	private float mTravelTime;

	private bool mIsSettingGoal;

	/// <summary>
	/// float.MaxValue means the actor never reads as stuck before a first goal is set.
	/// </summary>
	private float mMaxTravelTime;

	private NavMeshAgent mNavAgent;

	private NoFPSActor mActor;

	private Vector3 mGoalPos;

	private void Awake()
	{
		GameObject go = new GameObject();
		go.name = "NavMeshAgent";
		mNavAgent = go.AddComponent<NavMeshAgent>();
		// Speed and acceleration stay 0 until OnNavAgentGoal supplies them; with autoRepath off
		// the agent does not replan on its own.
		mNavAgent.speed = 0f;
		mNavAgent.acceleration = 0f;
		mNavAgent.angularSpeed = 360f;
		mNavAgent.autoBraking = true;
		mNavAgent.autoRepath = false;
		mNavAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		mMaxTravelTime = float.MaxValue;
		mActor = GetComponent<NoFPSActor>();
		mActor.HandleNavAgentGoal += OnNavAgentGoal;
		mActor.HandleNavAgentPos += OnNavAgentPos;
		mActor.HandleNavInfoRequest += OnNavInfoRequest;
		mActor.HandleMoveInputRequest += OnMoveInputRequest;
		mActor.HandleAvoidancePriority += OnAvoidancePriority;
		mActor.HandleIsStuckRequest += OnIsStuck;
		mActor.HandleNavAgentReset += OnNavAgentReset;
		NoUpdate.Instance().AddUpdate(kManualUpdateTime, ManualUpdate);
	}

	private void Start()
	{
		mNavAgent.name = gameObject.name + "NavMeshAgent";
	}

	private void OnAvoidancePriority(AvoidancePriority inPriority)
	{
		// Each tier above 0 draws from its own band of ten, e.g. kTier3 gives 20 to 29 because the
		// int Random.Range excludes its upper bound; Unity treats lower values as more important.
		switch (inPriority)
		{
		case AvoidancePriority.kTier0:
			mNavAgent.avoidancePriority = 0;
			break;
		case AvoidancePriority.kTier1:
			mNavAgent.avoidancePriority = Random.Range(1, 10);
			break;
		case AvoidancePriority.kTier2:
			mNavAgent.avoidancePriority = Random.Range(10, 20);
			break;
		case AvoidancePriority.kTier3:
			mNavAgent.avoidancePriority = Random.Range(20, 30);
			break;
		case AvoidancePriority.kTier4:
			mNavAgent.avoidancePriority = Random.Range(30, 40);
			break;
		case AvoidancePriority.kTier5:
			mNavAgent.avoidancePriority = Random.Range(40, 50);
			break;
		case AvoidancePriority.kTier6:
			mNavAgent.avoidancePriority = Random.Range(50, 60);
			break;
		case AvoidancePriority.kTier7:
			mNavAgent.avoidancePriority = Random.Range(60, 70);
			break;
		case AvoidancePriority.kTier8:
			mNavAgent.avoidancePriority = Random.Range(70, 80);
			break;
		case AvoidancePriority.kTier9:
			mNavAgent.avoidancePriority = Random.Range(80, 90);
			break;
		case AvoidancePriority.kTier10:
			mNavAgent.avoidancePriority = Random.Range(90, 100);
			break;
		}
	}

	private void OnDrawGizmos()
	{
		if (mNavAgent == null)
		{
			return;
		}
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(NoFPSOrigin.NavToWorld(mNavAgent.transform.position), 0.25f);
		Gizmos.DrawSphere(NoFPSOrigin.NavToWorld(mNavAgent.destination), 0.25f);
	}

	private void OnIsStuck(ref bool inT)
	{
		// Stuck means more time has passed since the last goal than that goal's budget.
		if (mTravelTime > mMaxTravelTime)
		{
			inT = true;
		}
		else
		{
			inT = false;
		}
	}

	private void OnMoveInputRequest(ref Vector3 inInput, Vector3 inGoalPos)
	{
		// The goal becomes yaw-local and each axis is clamped, e.g. 3 m ahead and 0.5 m right
		// gives input x 0.5, z 1; y is left as passed in.
		mActor.RequestYawLocalPos(ref inGoalPos);
		inInput.x = Mathf.Clamp(inGoalPos.x, -1f, 1f);
		inInput.z = Mathf.Clamp(inGoalPos.z, -1f, 1f);
	}

	private void OnNavAgentPos(Vector3 inT)
	{
		// Warp moves the agent without pathing; subtracting the origin offset converts world space
		// to nav space.
		mNavAgent.Warp(inT - NoFPSOrigin.offset);
	}

	private void OnNavAgentGoal(Vector3 inT, float inSpeed, float inAccel)
	{
		mGoalPos = inT - NoFPSOrigin.offset;
		// Drops the path to the previous goal, so the next update heads for this one.
		if (mNavAgent.isOnNavMesh)
		{
			mNavAgent.ResetPath();
		}
		mNavAgent.speed = inSpeed;
		mNavAgent.acceleration = inAccel;
		mTravelTime = 0f;
		// Budget is three times the straight-line travel time, e.g. 20 m at speed 5 gives 12 s; a
		// speed of 0, as in OnNavAgentReset, makes the float division infinite, or NaN at zero
		// distance.
		mMaxTravelTime = 3f * (Vector3.Distance(mNavAgent.transform.position, mGoalPos) / mNavAgent.speed);
	}

	private void OnNavAgentReset()
	{
		// Puts the agent on the actor and makes the actor's own position the goal, with zero
		// speed.
		OnNavAgentPos(transform.position);
		OnNavAgentGoal(transform.position, 0f, 0f);
	}

	private void OnNavInfoRequest(ref Info inT)
	{
		inT.mAccel = mNavAgent.acceleration;
		inT.mSpeed = mNavAgent.speed;
		inT.mRot = mNavAgent.gameObject.transform.rotation;
		inT.mNavAgentWorldPos = mNavAgent.transform.position + NoFPSOrigin.offset;
		inT.mGoalWorldPos = mGoalPos + NoFPSOrigin.offset;
	}

	private void ManualUpdate()
	{
		// A destination is set only when the agent is on the mesh, has no path and none is being
		// computed; ResetPath in OnNavAgentGoal makes this true for a new goal.
		if (mNavAgent.isOnNavMesh && !mNavAgent.hasPath && !mNavAgent.pathPending)
		{
			NavMeshHit hit;
			Vector3 destination = mGoalPos;
			float dis = Vector3.Distance(mNavAgent.transform.position, mGoalPos);
			// Far goals become a point 10 m along the straight line, e.g. 25 m away gives a 10 m
			// hop; later hops follow once each path ends.
			if (dis > 10f)
			{
				Vector3 dir = Vector3.Normalize(mGoalPos - mNavAgent.transform.position);
				destination = mNavAgent.transform.position + dir * 10f;
			}
			// Snaps the point to the nearest navmesh position within 100 m on all areas (mask -1).
			NavMesh.SamplePosition(destination, out hit, 100f, -1);
			destination = hit.position;
			mNavAgent.SetDestination(destination);
		}
		// Counts up on every call, whether or not a destination was set.
		mTravelTime += kManualUpdateTime;
	}
}
