/*
 * Hands the given clip to MusicSoundController.playSound, for example from an animation event.
 */
using UnityEngine;

public class AnimationAudio : MonoBehaviour
{

	public void playAudio (AudioClip clip)
	{
		MusicSoundController.playSound (clip);
	}
}
