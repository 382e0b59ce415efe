/*
 * Hooks every child Button found at Start so each click plays the assigned sound clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddButtonSound : MonoBehaviour {
	public AudioClip sound;

	void Start () {
		foreach(Button btn in GetComponentsInChildren<Button>()) {
			btn.onClick.AddListener(onTap);
		}
	}

	void onTap() {
		MusicSoundController.playSound(sound);
	}
}
