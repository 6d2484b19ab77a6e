/*
 * Stores the actor's active item from one actor event and hands it back through a ref request;
 * null until set.
 */
using UnityEngine;

public class NoFPSActorItems : MonoBehaviour
{
	private NoFPSActor mActor;

	private NoFPSItem mActiveItem;

	private void Awake()
	{
		mActor = GetComponent<NoFPSActor>();
		mActor.HandleActiveItem += OnActiveItem;
		mActor.HandleActiveItemRequest += OnActiveItemRequest;
	}

	private void OnActiveItem(NoFPSItem inT)
	{
		mActiveItem = inT;
	}

	private void OnActiveItemRequest(ref NoFPSItem inT)
	{
		inT = mActiveItem;
	}
}
