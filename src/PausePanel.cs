/*
 * Freezes game time for as long as the pause panel is active. Resume hides the panel, which
 * restores time through OnDisable. Exit logs an analytics event with the current happiness, score
 * and timer, then loads the menu scene.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour
{
	void OnEnable ()
	{
		Time.timeScale = 0f;
	}

	void OnDisable ()
	{
		Time.timeScale = 1f;
	}

	public void onResumeTap ()
	{
		gameObject.SetActive (false);
		GameController.instance.onResumeTap ();
		AdManager.clearAdRequest ();
	}

	public void onExitTap ()
	{
		UnityEngine.Analytics.Analytics.CustomEvent ("quit_game", new System.Collections.Generic.Dictionary<string, object> {
			{ "happiness", GameController.instance.happiness },
			{ "score", GameController.instance.score },
			{ "timer", GameController.instance.getTimer () },
		});
		UnityEngine.SceneManagement.SceneManager.LoadScene ("menu");
	}
}
