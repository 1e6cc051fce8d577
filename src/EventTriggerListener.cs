using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes pointer click and down on its object to plain delegates that receive that object.
/// </summary>
public class EventTriggerListener : EventTrigger
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;
	public VoidDelegate onDown;

	/// <summary>
	/// Returns the listener on the object, adding one if it has none.
	/// </summary>
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (onDown != null)
		{
			onDown(gameObject);
		}
	}
}
