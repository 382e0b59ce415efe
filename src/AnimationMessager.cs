/*
 * Relays a string to every listener of onTriggered; the nested subclass lets this
 * UnityEvent<string> be serialized and wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationMessager : MonoBehaviour
{

	[System.Serializable]
	public class MessageEvent : UnityEvent<string>
	{
	}
		
	public MessageEvent onTriggered;

	public void trigger (string message)
	{
		onTriggered.Invoke (message);
	}
}
