/*
 * Central event hub for a game scene. Components call the Fire methods to broadcast signals, and
 * listeners subscribe in their own Awake. Each Fire method invokes its event only when a handler
 * is attached, so firing with no listeners does nothing. RequestScore lets a subscriber write the
 * current score back through a ref argument.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	public delegate void OnAction();
	public event OnAction HandleGameOver;
	public event OnAction HandleGameStart;
	public event OnAction HandleHeartRequest;	
	public event OnAction HandleStartCountdown;	
	public delegate void OnAction<in T>(T inT);
	public delegate void OnAction<in T, in U>(T inT, U inU);
	public event OnAction<bool> HandleHeartEarned;
	public event OnAction<int> HandleAddPoints;
	public event OnAction<int> HandleScoreChanged;
	/// <summary>
	/// The ref parameter lets handlers write into the caller's variable; with several handlers,
	/// each sees the previous handler's write and the last write remains.
	/// </summary>
	public delegate void OnRequest<T>(ref T inT);
	public event OnRequest<int> HandleScoreRequest;
	public event OnAction<string> HandleShowMessage;

	/// <summary>
	/// Set in Awake, so if several Game objects wake, the last one to run Awake holds it.
	/// </summary>
	public static Game sInstance;

	public void FireAddPoints(int inPoints){
		if (HandleAddPoints != null){
			HandleAddPoints.Invoke(inPoints);
		}		
	}
	
	public void FireGameOver(){
		if (HandleGameOver != null){
			HandleGameOver.Invoke();
		}		
	}
	
	public void FireGameStart(){
		if (HandleGameStart != null){
			HandleGameStart.Invoke();
		}		
	}
	
	public void FireHeartEarned(bool inIsEarned){
		if (HandleHeartEarned != null){
			HandleHeartEarned.Invoke(inIsEarned);
		}		
	}
	
	public void FireHeartRequest(){
		if (HandleHeartRequest != null){
			HandleHeartRequest.Invoke();
		}		
	}
	
	public void FireScoreChanged(int inScore){
		if (HandleScoreChanged != null){
			HandleScoreChanged.Invoke(inScore);
		}		
	}
	
	public void FireShowMessage(string inMessage){
		if (HandleShowMessage != null){
			HandleShowMessage.Invoke(inMessage);
		}		
	}
	
	public void FireStartCountdown(){
		if (HandleStartCountdown != null){
			HandleStartCountdown.Invoke();
		}		
	}


	public void RequestScore(ref int inScore){
		if (HandleScoreRequest != null){
			HandleScoreRequest.Invoke(ref inScore);
		}		
	}
	
	void Awake(){
		sInstance = this;
	}
}
