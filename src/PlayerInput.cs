/*
 * Turns left and right input from the HUD, and from the arrow keys when running in the editor,
 * into Player turn events. Input is dropped until the game starts and again after the player dies.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {

	private bool mIsAlive = true;
	private bool mIsGameStart;
	private Player mPlayer;

	private void Awake () {
		mPlayer = GetComponent<Player>();
		mPlayer.HandleDeath += OnDeath;
	
		Hud hud = FindObjectOfType<Hud>();
		hud.HandleInputLeft += OnLeft;
		hud.HandleInputRight += OnRight;

		Game game = FindObjectOfType<Game>();
		game.HandleGameStart += OnGameStart;

		if (Application.isEditor) {
			NoInputKey.Instance().AddEvent(KeyCode.LeftArrow, NoInputKey.Type.kDown, OnLeft);
			NoInputKey.Instance().AddEvent(KeyCode.RightArrow, NoInputKey.Type.kDown, OnRight);
		}
    }

	private void OnDeath (Vector3 inVel) {
		// Disabling the component does not unsubscribe these event handlers, so mIsAlive is what
		// actually blocks turns after death.
		mIsAlive = false;
		enabled = false;
	}

	private void OnGameStart () {
		mIsGameStart = true;
	}

	private void OnLeft () {
		if (!mIsAlive || !mIsGameStart) {
			return;
		}
        mPlayer.FireTurnLeft();
    }

	private void OnRight () {
		if (!mIsAlive || !mIsGameStart) {
			return;
		}
        mPlayer.FireTurnRight();
    }
}
