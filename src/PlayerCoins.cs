/*
 * Counts the coins the player collects and, on death, flings up to eight pooled coin objects out
 * from the player as a physics burst. Awake builds the pool from a prefab loaded through Resources
 * and hides it, then the Player's item-hit and death events drive everything else.
 */
using UnityEngine;

public class PlayerCoins : MonoBehaviour {

	/// <summary>
	/// Shared by all instances and reset to zero in Awake, so the count starts fresh each time the
	/// player is created.
	/// </summary>
	public static int sCoins;

    public ParticleSystem mCoinParticles;

    private const int kMaxDeathCoins = 8;
	private GameObject[] mDeathCoinGOs;

	private void Awake () {
		sCoins = 0;

		GameObject deathCoinGO, deathCoinPrefab = (GameObject)Resources.Load("Player/DeathCoin");
		mDeathCoinGOs = new GameObject[kMaxDeathCoins];
		for (int i = 0; i < kMaxDeathCoins; i++) {
			deathCoinGO = Instantiate(deathCoinPrefab);
			mDeathCoinGOs[i] = deathCoinGO;
			deathCoinGO.SetActive(false);
		}

		Player player = GetComponent<Player>();
		player.HandleHitItem += OnHitItem;
		player.HandleDeath += OnDeath;
	}

	private void OnDeath (Vector3 inVel) {
		Rigidbody rigid;
		Quaternion rot = transform.rotation;
		Vector3 pos;
		for (int i = 0; i < mDeathCoinGOs.Length; i++) {
            // Only as many coins fly out as were collected, capped by the pool size: 3 coins shows
            // three objects, 20 coins shows all eight.
            if (i >= kMaxDeathCoins || i >= PlayerCoins.sCoins) {
                break;
            }
            pos = transform.position + transform.up;
            pos.x += Random.Range(-0.5f, 0.5f);
            pos.z += Random.Range(-0.5f, 0.5f);
            mDeathCoinGOs[i].transform.position = pos;
            mDeathCoinGOs[i].transform.rotation = rot;
            mDeathCoinGOs[i].gameObject.SetActive(true);
            rigid = mDeathCoinGOs[i].GetComponent<Rigidbody>();
            rigid.AddTorque(Random.Range(-500, 500), 0, 0);
            // The explosion is centred on the player with radius 5. Each coin spawned one unit up
            // and jittered up to half a unit, so it is pushed outward in a slightly different
            // direction.
            rigid.AddExplosionForce(Random.Range(500, 1500), transform.position, 5);
		}
	}

	private void OnHitItem (Item inItem) {
		// Items worth no coins are ignored, so they give no points, particles or sound here.
		if (inItem.mCoins == 0) {
			return;
		}
        Game.sInstance.FireAddPoints(100);
        mCoinParticles.Play();
		sCoins += inItem.mCoins;
        NoSound.sInstance.Play("Coin");
	}
}
