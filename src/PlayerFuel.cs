/*
 * Tracks fuel from 1 (full) down to 0, burning it every frame while the component is enabled.
 * Refuel items refill the tank, raise the engine pitch and fire a boost. Start plays the engine
 * and then disables the component, so burning begins only at game start or on a refuel. Death and
 * finishing the track stop the engine and disable the component. When fuel runs out, it fires
 * FuelEmpty and ends the game.
 */
using UnityEngine;

public class PlayerFuel : MonoBehaviour {

	/// <summary>
	/// A full tank lasts 45 seconds.
	/// </summary>
	private const float kBurnRate = 1.0f / 45.0f;

	private float mAmount;
	private int mHitCount;
	private Player mPlayer;

	private void Awake () {
		mAmount = 1f;

		mPlayer = GetComponent<Player>();
		mPlayer.HandleHitItem += OnHitItem;
		mPlayer.HandleFuelRequest += OnFuelRequest;
		mPlayer.HandleTrackFinished += OnTrackFinished;
		mPlayer.HandleDeath += OnDeath;

 		Game game = FindObjectOfType<Game>();
 		game.HandleGameStart += OnGameStart;
	}

	private void Start () {
		NoSound.sInstance.Play("Engine", 1f);
		enabled = false;
	}

	private void Disable () {
		NoSound.sInstance.Stop("Engine");
		enabled = false;
	}

	private void OnDeath (Vector3 inT) {
		Disable();
	}

	private void OnFuelRequest (ref float inT) {
		inT = mAmount;
	}

	private void OnGameStart () {
        NoSound.sInstance.Play("Engine", 1.5f);
		enabled = true;
	}

	private void OnHitItem (Item inItem) {
		if (!inItem.mIsVehicleFuel) {
			return;
		}
        NoSound.sInstance.Play("Fuel");
        mHitCount++;
        // Each refuel raises the engine pitch by 0.1 above 1.5, so the third refuel gives 1.8.
        NoSound.sInstance.Pitch("Engine", 1.5f + mHitCount * 0.1f);
		Game.sInstance.FireAddPoints(100);
		mAmount = 1f;
		enabled = true;
		mPlayer.FireBoost();
	}

	private void OnTrackFinished () {
		Disable();
	}

	private void Update () {
		if (mAmount <= 0f) {
			return;
		}
        // At 60 frames per second each frame burns about 0.00037, so a full tank of 1.0 lasts 45
        // seconds.
        mAmount -= kBurnRate * Time.deltaTime;
        if (mAmount <= 0f) {
			mPlayer.FireFuelEmpty();
			// Clamped so the value reported through the fuel request never goes negative. The
			// guard at the top then keeps later frames idle.
			mAmount = 0;

            Game.sInstance.FireShowMessage("Empty!");
            Game.sInstance.FireGameOver();
            NoSound.sInstance.Stop("Engine");
            enabled = false;
        }
	}

}
