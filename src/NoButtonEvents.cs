using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI pointer area that raises events when it is pressed and when it is clicked.
/// </summary>
public class NoButtonEvents : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
	public delegate void OnAction<T>(T inT);

	public event OnAction<PointerEventData> HandlePointerDown;
	public event OnAction<PointerEventData> HandlePointerClick;

	public void OnPointerDown(PointerEventData inEventData)
	{
		if (HandlePointerDown != null)
		{
			HandlePointerDown(inEventData);
		}
	}

	public void OnPointerClick(PointerEventData inEventData)
	{
		if (HandlePointerClick != null)
		{
			HandlePointerClick(inEventData);
		}
	}
}
