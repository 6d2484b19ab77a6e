/*
 * Runs the hub's score display after a game, or skips straight to the hub when no game was played.
 * After a game, Awake fills a pool of 16 particle systems and starts the camera move, and Start
 * starts the number animation. BuildNumbers shows the stored best and the new score, then knocks
 * the losing digits over. Each fallen digit goes through DestroyNumber, which takes a free system
 * from the shared mDeathPSs pool and may start a camera shake guarded by mIsShake. MoveCamera then
 * picks which hub prompts to fire, and it always ends by firing the swipe tutorial.
 */
using UnityEngine;
using System.Collections;

public class HubScore : MonoBehaviour
{
	bool mIsShake;

	Transform mCamTrans;
	GameObject[] mHighNumbers;
	GameObject[] mScoreNumbers;
	/// <summary>
	/// Filled only when GameResult.sIsPlayed is true, so DestroyNumber is only reached on that
	/// path.
	/// </summary>
	ParticleSystem[] mDeathPSs; // ps = particle systems
	/// <summary>
	/// The camera starts here after a game and glides to mEndPos in MoveCamera; with no game it is
	/// placed at mEndPos at once.
	/// </summary>
	Vector3 mStartPos = new Vector3(0.0f, 0.0f, 22.5f);
	Vector3 mEndPos = new Vector3(2.075f, 0.0f, 5.5f);

	void Awake()
	{
		mCamTrans = transform.FindChild("Camera");

		if (GameResult.sIsPlayed)
		{
			GameObject go;
			GameObject goSource;

			goSource = transform.FindChild("Highscore/NumberDeathPS").gameObject;
			mDeathPSs = new ParticleSystem[16];

			for (int i = 0; i < mDeathPSs.Length; ++i)
			{
				go = Instantiate(goSource);
				mDeathPSs[i] = go.GetComponent<ParticleSystem>();
			}

			mCamTrans.transform.position = mStartPos;
			StartCoroutine(MoveCamera());
		}
		else
		{
			mCamTrans.transform.position = mEndPos;
		}
	}

	void Start()
	{
		if (GameResult.sIsPlayed == true)
		{
			StartCoroutine(BuildNumbers());
		}
		else
		{
			// With no game played, the swipe tutorial fires here instead of at the end of
			// MoveCamera. Unity runs every Awake before any Start, so listeners added in other
			// components' Awake are already in place.
			GetComponent<Hub>().FireShowSwipeTutorial();
		}
	}

	//-------------------------------------//
	// Add Numbers
	//-------------------------------------//
	IEnumerator BuildNumbers()
	{
		bool isHighScore = false;
		Hub h = GetComponent<Hub>();
		int score = GameResult.sScore;
		float offset = 20.0f;
		float width0 = 0.0f;
		float width1 = 0.0f;
		GameObject[] score0GOs = null;
		GameObject[] score1GOs = null;
		NoStatInt highScoreStat = NoStats.Instance().GetIntStat("HighScore");

		// Checked before the stat is updated, so a score equal to the best does not count as a new
		// high score.
		if (score > highScoreStat.value)
		{
			isHighScore = true;
		}

		Vector3 score0Pos = transform.FindChild("Highscore/Score").position;
		Vector3 score1Pos = score0Pos;
		score1Pos.x += offset;
		
		// The old best is built at score0Pos and moved right by half its width. The new score is
		// built 20 units further along and moved right by its full width.
		h.RequestNumbers(HubNumbers.Type.kScore, highScoreStat.value.ToString(), score0Pos, ref width0, ref score0GOs);

		for (int i = 0; i < score0GOs.Length; ++i)
		{
			score0GOs[i].transform.Translate(width0 * 0.5f, 0.0f, 0.0f);
		}

		h.RequestNumbers(HubNumbers.Type.kScore, score.ToString(), score1Pos, ref width1, ref score1GOs);

		for (int i = 0; i < score1GOs.Length; ++i)
		{
			score1GOs[i].transform.Translate(width1, 0.0f, 0.0f);
		}
		
		//-------------------------------------//

		yield return new WaitForSeconds(0.5f);
		
		NoSound.sInstance.Play("Fuel");
		
		Rigidbody rb;

		if (isHighScore)
		{
			highScoreStat.SetStat(score, true);
			// Slides the new score left by offset minus half its width, so a width of 4 gives 20 −
			// 2 = 18 units. The old best's digits lose kinematic mode, so physics makes them fall.
			StartCoroutine(MoveNumbers(score1GOs, offset - (width1 * 0.5f)));

			for (int i = 0; i < score0GOs.Length; ++i)
			{
				rb = score0GOs[i].GetComponent<Rigidbody>();
				rb.isKinematic = false;
				StartCoroutine(DestroyNumber(score0GOs[i]));
			}
		}
		else
		{
			for (int i = 0; i < score1GOs.Length; ++i)
			{
				// Without a new best, the new score's digits get a small random depth jitter and
				// are knocked in −x by a 30 unit/s velocity change.
				score1GOs[i].transform.Translate(0.0f, 0.0f, Random.Range(-0.25f, 0.25f));
				rb = score1GOs[i].GetComponent<Rigidbody>();
				rb.isKinematic = false;
				rb.AddForce(-30.0f, 0.0f, 0.0f, ForceMode.VelocityChange);
				StartCoroutine(DestroyNumber(score1GOs[i]));
			}
		}

		string leaderboardId = string.Empty;

		leaderboardId = Application.platform == RuntimePlatform.IPhonePlayer ? "world.highscore" :
			Application.platform == RuntimePlatform.Android ? "YOUR_ANDROID_LEADERBOARD_ID" : string.Empty;
		
		//--------------------//

		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.ReportScore(highScoreStat.value, leaderboardId);
		}
	}

	IEnumerator DestroyNumber(GameObject inGO)
	{
		ParticleSystem ps = null;

		// Each digit waits its own random 0.5 to 1 second, so the digits vanish one after another.
		yield return new WaitForSeconds(Random.Range(0.5f, 1.0f));
		
		for (int i = 0; i < mDeathPSs.Length; ++i)
		{
			// Takes the first pool system that is not playing. If all 16 are busy, no particle or
			// crash sound plays, but the digit is still hidden.
			if (mDeathPSs[i].isPlaying == false)
			{
				ps = mDeathPSs[i];
				break;
			}
		}

		if (ps != null)
		{
			ps.transform.position = inGO.transform.position + inGO.transform.up * 0.5f;
			// Placed half a unit up along the digit's up axis; the tiny Simulate step runs before
			// Play.
			ps.Simulate(0.001f);
			ps.Play();

			NoSound.sInstance.Play("Crash");
		}

		if (mIsShake == false)
		{
			StartCoroutine(ShakeCamera());
		}

		inGO.SetActive(false);
	}

	IEnumerator MoveCamera()
	{
		yield return new WaitForSeconds(3.0f);
		
		bool isAdShowing = false;
		NoStatBool isAdsStat = NoStats.Instance().GetBoolStat("IsAds");

		if (NoAdsChartboost.sInstance != null &&
			isAdsStat.value == true)
		{
			// isAdShowing stays false unless the ad stat is set and the ad component exists, so
			// the new-vehicle and rate prompts are skipped only when an interstitial was shown.
			isAdShowing = NoAdsChartboost.ShowInterstitial();
		}
		
		float t = 0.0f;
		float time = 0.0f;
		float moveTime = 0.35f;

		while (time < moveTime)
		{
			time += Time.deltaTime;
			// Eases with Sinerp over 0.35 s. The clamp keeps t at 1 when the last frame overshoots
			// moveTime, so the camera lands on mEndPos.
			t = NoMathFx.Sinerp(0.0f, 1.0f, time / moveTime);
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			mCamTrans.position = Vector3.Lerp(mStartPos, mEndPos, t);
			yield return null;
		}

		NoStatBool isUnlockTutorialSeenStat = NoStats.Instance().GetBoolStat("IsUnlockTutorialSeen");

		// The unlock tutorial wins the first time, and it is marked seen at once, so it shows only
		// while the stat is false.
		if (isUnlockTutorialSeenStat.value == false)
		{
			isUnlockTutorialSeenStat.SetStat(true, true);
			GetComponent<Hub>().FireShowUnlockTutorial();
		}
		else if (isAdShowing == false)
		{
			bool isFire = false;
			NoStatInt lastNewVehicleIdStat = NoStats.Instance().GetIntStat("LastNewVehicleId");

			if (lastNewVehicleIdStat.value != HubNewVehicle.kNewVehicleId)
			{
				lastNewVehicleIdStat.SetStat(HubNewVehicle.kNewVehicleId, true);
				isFire = true;
				GetComponent<Hub>().FireShowNewVehicle();
			}
			
			// Rate
			//-------------------------------------//
			
			NoStatInt rateCountStat = NoStats.Instance().GetIntStat("RateCount");
			NoStatBool isRatedStat = NoStats.Instance().GetBoolStat("IsRated");

			if (isFire == false &&
				isRatedStat.value == false)
			{
				// The prompt shows when the count has already reached 10 and then resets it.
				// Starting from 0, ten visits raise it to 10, and the eleventh shows the rate
				// prompt.
				if (rateCountStat.value >= 10)
				{
					rateCountStat.SetStat(0, true);
					GetComponent<Hub>().FireShowRate();
				}
				else
				{
					rateCountStat.SetStat(rateCountStat.value + 1, true);
				}
			}
		}
		
		//-------------------------------------//

		GetComponent<Hub>().FireShowSwipeTutorial();
	}

	IEnumerator MoveNumbers(GameObject[] inGOs, float inDis)
	{
		float d = 0.0f;

		while (inDis > 0.0f)
		{
			// Each frame moves 7.5 × deltaTime of the distance left. At 60 fps that is 12.5%, so
			// 18 units move 2.25 first, and the steps shrink after that.
			d = inDis * 7.5f * Time.deltaTime;
			inDis -= d;

			for (int i = 0; i < inGOs.Length; ++i)
			{
				inGOs[i].transform.Translate(-d, 0.0f, 0.0f, Space.World);
			}

			yield return null;
		}
	}
	
	IEnumerator ShakeCamera()
	{
		mIsShake = true;
		
		float t = 0.0f;
		float time = 0.0f;
		float maxTime = 0.5f;

		Transform cTrans = Camera.main.transform;
		// The shake is relative to the main camera's local position taken when the shake starts.
		Vector3 basePos = Camera.main.transform.localPosition;

		while (time < maxTime)
		{
			time += Time.deltaTime;
			t = time / maxTime;
			
			NoUtil.Shake(1.0f, 1.0f, 0.0f, t, cTrans, basePos, Space.Self);
			
			yield return null;
		}
	}
}
