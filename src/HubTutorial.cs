/*
 * Plays a swipe hint each time the hub fires its swipe-tutorial event. The hint sprite fades out
 * while it slides 4 units left over one second, and then it is hidden. A pointer-down on the
 * canvas button clears mIsActive, which ends the hint early in any run, including later ones.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class HubTutorial : MonoBehaviour
{
	public AnimationCurve mDisappearCurve;

	bool mIsActive = true;

	void Awake()
	{
		Hub hub = GetComponent<Hub>();
		hub.HandleShowSwipeTutorial += OnShowTutorial;

		NoButtonEvents nbe = transform.FindChild("Canvas/Button").GetComponent<NoButtonEvents>();
		nbe.HandlePointerDown += OnDown;
	}

	void OnShowTutorial()
	{
		StartCoroutine(UpdateTutorial());
	}

	IEnumerator UpdateTutorial()
	{
		Transform touchTrans = transform.FindChild("Tutorial");
		Vector3 startPos = touchTrans.position;
		Vector3 endPos = startPos;

		float t = 0.0f;
		float time = 0.0f;
		float maxTime = 1.0f;
		int count = 0;
		SpriteRenderer sprite = touchTrans.GetComponent<SpriteRenderer>();
		Color c = sprite.color;

		startPos.x -= 4.0f;

		yield return new WaitForSeconds(0.1f);

		// count < 1 allows one full pass. The clamp makes t exactly 1 on the last frame, so the
		// equality check below does fire.
		while (mIsActive == true &&
			   count < 1)
		{
			time += Time.deltaTime * 1.0f;
			t = Mathf.Clamp(time / maxTime, 0.0f, 1.0f);

			c.a = NoMathFx.Coserp(1.0f, 0.0f, t);
			sprite.color = c;

			// Because the Sinerp value is inverted, t = 0 puts the sprite at its original spot and
			// t = 1 puts it 4 units left at startPos.
			touchTrans.position = Vector3.Lerp(startPos, endPos, 1.0f - NoMathFx.Sinerp(0.0f, 1.0f, t));

			if (t == 1.0f)
			{
				++count;
				time = 0.0f;
			}

			yield return null;
		}

		touchTrans.gameObject.SetActive(false);
	}

	void OnDown(PointerEventData inE)
	{
		mIsActive = false;
	}
}
