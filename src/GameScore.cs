/*
 * Keeps the running score from AddPoints events and answers score requests. On the first game over
 * it copies score and coins into GameResult, stops the music and returns to the Loader scene one
 * second later.
 */
using UnityEngine;
using System.Collections;

public class GameScore : MonoBehaviour {
	
	private bool mIsGameOver;
	
	private Game mGame;

	private int mScore;
	
	void Awake () {
		mGame = GetComponent<Game>();
		mGame.HandleAddPoints += OnAddPoints;
		mGame.HandleScoreRequest += OnScoreRequest;
		mGame.HandleGameOver += OnGameOver;
	}
	
	IEnumerator DelayHub(){
		yield return new WaitForSeconds(1);
		Loader.sIsGame = false;
		NoUtil.LoadScene("Loader");
	}
	
	void OnGameOver(){
		if (mIsGameOver){
			return;
		}
		mIsGameOver = true;
		GameResult.sIsPlayed = true;
		GameResult.sScore = mScore;
		GameResult.sCoinsEarned = PlayerCoins.sCoins;
		if (NoStats.Instance().GetBoolStat("IsMusic").value)
		{
			Music.Stop();
		}
		StartCoroutine(DelayHub());
	}
	
	void OnAddPoints(int inT){
		// Points arriving after game over are ignored, so the saved result stays fixed.
		if (mIsGameOver){
			return;
		}
		
		mScore += inT;
		mGame.FireScoreChanged(mScore);
	}
	
	void OnScoreRequest(ref int inT){
		inT = mScore;
	}
}
