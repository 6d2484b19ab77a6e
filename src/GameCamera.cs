/*
 * Broadcasts a color change to any subscribed handler; firing with none attached does nothing.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

	public delegate void OnAction<in T>(T inT);
	public event OnAction<Color> HandleChangeColor;

	public void FireChangeColor(Color inColor){
		if (HandleChangeColor != null){
			HandleChangeColor.Invoke(inColor);
		}		
	}
}
