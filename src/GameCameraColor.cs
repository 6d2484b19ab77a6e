/*
 * Tints the background sprite whenever the sibling GameCamera fires a color change.
 */
using UnityEngine;

public class GameCameraColor : MonoBehaviour {
	
	private SpriteRenderer mSpriteRenderer;
	
	void Awake () {
		// Requires a child at this exact path that has a SpriteRenderer.
		mSpriteRenderer = transform.FindChild ("Base/Camera/Background").GetComponent<SpriteRenderer> ();
		GameCamera c = GetComponent<GameCamera>();
		c.HandleChangeColor += OnChangeColor;
	}
	
	void OnChangeColor (Color inColor)
	{
		mSpriteRenderer.color = inColor;
	}
}
