/*
 * Quits the application when the Escape key is released.
 */
using UnityEngine;

public class GameQuit : MonoBehaviour {
	void Awake(){
		NoInputKey.Instance().AddEvent(KeyCode.Escape, NoInputKey.Type.kUp, OnKey);
	}
	
	void OnKey(){
		Application.Quit();
	}
}
