/*
 * Plays a timed panel that shows cars and tracks unlocking in three stages of one, two and three
 * items, whenever the hub fires its unlock-tutorial event. Hub buttons are not clickable while it
 * runs. Each item pops in through AnimateIn, and the panel shrinks away with AnimateOut. With the
 * fixed delays, a full run takes 11.5 seconds before the buttons work again and the root is
 * hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HubUnlockTutorial : MonoBehaviour
{
	void Awake()
	{
		transform.FindChild("UnlockTutorial").gameObject.SetActive(false);

		Hub hub = GetComponent<Hub>();
		hub.HandleShowUnlockTutorial += OnShowUnlockTutorial;
	}
	
	void OnShowUnlockTutorial()
	{
		StartCoroutine(UnlockTutorial());
	}

	/// <summary>
	/// Stage timing: stage one waits 0.2 + 0.5 + 2.5 s, stage two 0.2 × 3 + 0.5 + 2.5 s, and stage
	/// three 0.2 × 5 + 0.5 + 2.5 s. With the 0.5 s lead-in and 0.2 s exit, that totals 11.5 s.
	/// </summary>
	IEnumerator UnlockTutorial()
	{
		float itemTime = 0.2f;
		float tutDelay = 2.5f;
		float intraDelay = 0.5f;

		Hub h = GetComponent<Hub>();
		h.FireIsButtonsClickable(false);

		// An empty path resolves to the Panel itself. Every lookup happens before anything is
		// switched on.
		Transform panel = GetTransform(string.Empty);
		Transform cars0 = GetTransform("/Cars0");
		Transform cars1 = GetTransform("/Cars1");
		Transform cars2 = GetTransform("/Cars2");

		Transform tracks0 = GetTransform("/Tracks0");
		Transform tracks1 = GetTransform("/Tracks1");
		Transform tracks2 = GetTransform("/Tracks2");

		Transform cars0car0 = GetTransform("/Cars0/0");

		Transform cars1car0 = GetTransform("/Cars1/0");
		Transform cars1car1 = GetTransform("/Cars1/1");

		Transform cars2car0 = GetTransform("/Cars2/0");
		Transform cars2car1 = GetTransform("/Cars2/1");
		Transform cars2car2 = GetTransform("/Cars2/2");

		Transform tracks0track0 = GetTransform("/Tracks0/0");

		Transform tracks1track0 = GetTransform("/Tracks1/0");
		Transform tracks1track1 = GetTransform("/Tracks1/1");

		Transform tracks2track0 = GetTransform("/Tracks2/0");
		Transform tracks2track1 = GetTransform("/Tracks2/1");
		Transform tracks2track2 = GetTransform("/Tracks2/2");
		
		transform.FindChild("UnlockTutorial").gameObject.SetActive(true);
		
		// Reset
		//--------------------//
		
		cars1.gameObject.SetActive(false);
		cars2.gameObject.SetActive(false);

		cars0car0.gameObject.SetActive(false);

		cars1car0.gameObject.SetActive(false);
		cars1car1.gameObject.SetActive(false);

		cars2car0.gameObject.SetActive(false);
		cars2car1.gameObject.SetActive(false);
		cars2car2.gameObject.SetActive(false);

		tracks0track0.gameObject.SetActive(false);

		tracks1track0.gameObject.SetActive(false);
		tracks1track1.gameObject.SetActive(false);

		tracks2track0.gameObject.SetActive(false);
		tracks2track1.gameObject.SetActive(false);
		tracks2track2.gameObject.SetActive(false);

		panel.gameObject.SetActive(false);

		//--------------------//
		
		yield return new WaitForSeconds(0.5f);
		
		// Let's begin!
		//--------------------//
		
		panel.gameObject.SetActive(true);
		StartCoroutine(AnimateIn(panel));

		cars0.gameObject.SetActive(true);
		tracks0.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(cars0car0));
		
		yield return new WaitForSeconds(intraDelay);

		StartCoroutine(AnimateIn(tracks0track0));

		NoSound.sInstance.Play("CoinsBanked");

		yield return new WaitForSeconds(tutDelay);
		
		// Each stage's groups are hidden before the next stage's groups are shown, so only one
		// stage is visible at a time.
		cars0.gameObject.SetActive(false);
		tracks0.gameObject.SetActive(false);

		cars1.gameObject.SetActive(true);
		tracks1.gameObject.SetActive(true);

		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(cars1car0));

		yield return new WaitForSeconds(itemTime);
		
		StartCoroutine(AnimateIn(cars1car1));
		
		yield return new WaitForSeconds(intraDelay);
		
		StartCoroutine(AnimateIn(tracks1track0));

		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(tracks1track1));

		NoSound.sInstance.Play("CoinsBanked");

		yield return new WaitForSeconds(tutDelay);
		
		cars1.gameObject.SetActive(false);
		tracks1.gameObject.SetActive(false);

		cars2.gameObject.SetActive(true);
		tracks2.gameObject.SetActive(true);

		yield return new WaitForSeconds(itemTime);
		
		StartCoroutine(AnimateIn(cars2car0));

		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(cars2car1));

		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(cars2car2));
		
		yield return new WaitForSeconds(intraDelay);
		
		StartCoroutine(AnimateIn(tracks2track0));
		
		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(tracks2track1));

		yield return new WaitForSeconds(itemTime);

		StartCoroutine(AnimateIn(tracks2track2));

		NoSound.sInstance.Play("CoinsBanked");

		yield return new WaitForSeconds(tutDelay);

		cars2.gameObject.SetActive(false);
		tracks2.gameObject.SetActive(false);
		
		StartCoroutine(AnimateOut(panel));
		
		//--------------------//
		
		yield return new WaitForSeconds(0.2f);

		h.FireIsButtonsClickable(true);
		
		transform.FindChild("UnlockTutorial").gameObject.SetActive(false);
	}

	/// <summary>
	/// Scales the item from zero up to the localScale it had when called, over 0.2 s, with the Berp
	/// curve. The item is activated first so the animation is visible.
	/// </summary>
	IEnumerator AnimateIn(Transform inTransform)
	{
		inTransform.gameObject.SetActive(true);

		float t = 0.0f;
		float time = 0.0f;
		float totalTime = 0.2f;
		Vector3 scale = inTransform.localScale;
		
		while (t < 1.0f)
		{
			time += Time.deltaTime;
			t = time / totalTime;
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			inTransform.localScale = scale * NoMathFx.Berp(0.0f, 1.0f, t);
			yield return null;
		}
	}

	IEnumerator AnimateOut(Transform inTransform)
	{
		float t = 0.0f;
		float time = 0.0f;
		float totalTime = 0.2f;
		Vector3 scale = inTransform.localScale;
		
		while (t < 1.0f)
		{
			time += Time.deltaTime;
			t = time / totalTime;
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			// Shrinks from the captured scale down to zero over 0.2 s and leaves the transform at
			// that zero scale.
			inTransform.localScale = scale * NoMathFx.Sinerp(1.0f, 0.0f, t);
			yield return null;
		}
	}

	Transform GetTransform(string inPath)
	{
		// Paths are appended straight onto the Panel path, so callers pass a leading slash, as in
		// "/Cars0".
		return transform.FindChild("UnlockTutorial/Canvas/Panel" + inPath);
	}
}
