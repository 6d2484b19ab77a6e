/*
 * Keeps a list of key, edge and callback entries on one object created on the first Instance call,
 * and each Update polls every entry with Input.GetKeyDown or GetKeyUp, calling its callback in the
 * frame that edge occurs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls back when a key goes down or comes up. One per scene, made on first use.
/// </summary>
public class NoInputKey : MonoBehaviour
{
	public enum Type
	{
		kDown,
		kUp
	}

	public delegate void OnAction();

	class KeyEvent
	{
		public KeyCode mKey;
		public Type mType;
		public OnAction mCallback;
	}

	static NoInputKey sInstance;

	List<KeyEvent> mEvents = new List<KeyEvent>();

	public static NoInputKey Instance()
	{
		if (sInstance == null)
		{
			GameObject go = new GameObject("NoInputKey");
			sInstance = go.AddComponent<NoInputKey>();
		}
		return sInstance;
	}

	public void AddEvent(KeyCode inKey, Type inType, OnAction inCallback)
	{
		KeyEvent keyEvent = new KeyEvent();
		keyEvent.mKey = inKey;
		keyEvent.mType = inType;
		keyEvent.mCallback = inCallback;
		mEvents.Add(keyEvent);
	}

	void Update()
	{
		for (int i = 0; i < mEvents.Count; ++i)
		{
			bool isFired = mEvents[i].mType == Type.kDown
				? Input.GetKeyDown(mEvents[i].mKey)
				: Input.GetKeyUp(mEvents[i].mKey);

			if (isFired)
			{
				// Entries are never removed here, and a key added twice calls both callbacks, in
				// the order added.
				mEvents[i].mCallback();
			}
		}
	}
}
