/*
 * Stores the actor's team id from one actor event and returns it through a ref request; 0 until
 * set.
 */
using UnityEngine;

public class NoFPSActorTeam : MonoBehaviour
{
	private int mTeamId;

	private void Awake()
	{
		GetComponent<NoFPSActor>().HandleTeamId += OnTeamId;
		GetComponent<NoFPSActor>().HandleTeamIdRequest += OnTeamIdRequest;
	}

	private void OnTeamId(int inT)
	{
		mTeamId = inT;
	}

	private void OnTeamIdRequest(ref int inT)
	{
		inT = mTeamId;
	}
}
