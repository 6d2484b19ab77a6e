/*
 * Decides when the player dies. A death item, or a failed heart check from the Game, calls Die,
 * which reads the velocity through the Player, broadcasts it with the death event, ends the game
 * and plays the crash sound.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour {

	private bool mIsDead;
	private int mHitCount;
	private Player mPlayer;

	private void Awake () {
		mPlayer = GetComponent<Player>();
		mPlayer.HandleHitItem += OnHitItem;
		mPlayer.HandleTrackFinished += OnTrackFinished;

		Game game = FindObjectOfType<Game>();
		game.HandleHeartEarned += OnHeartEarned;
	}

	private void Die () {
		mIsDead = true;

		Vector3 vel = Vector3.zero;
		mPlayer.RequestVelocity(ref vel);
		mPlayer.FireDeath(vel);

        Game.sInstance.FireGameOver();

        NoSound.sInstance.Play("Crash");
	}

	private void OnHeartEarned (bool inIsEarned) {
		if (inIsEarned) {
			// Earning a heart unfreezes the player; failing to earn one kills them.
			mPlayer.FireFreeze(false);
		}

		else {
			Die();
		}
	}

	private void OnHitItem (Item inItem) {
		// After death, further item hits cannot trigger Die again.
		if (mIsDead) {
			return;
		}

		if (inItem.mIsVehicleDeath) {
			Die();
		}
	}

	private void OnTrackFinished () {
		Game.sInstance.FireGameOver();
	}

}
