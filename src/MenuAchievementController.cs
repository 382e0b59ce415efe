/*
 * Fills the statistics page once in Start. The timer and counter texts serve as format strings for
 * MainData values, with times shown in minutes to one decimal. Each ReplaceItem swaps its
 * placeholder in its target text for an integer read from ObscuredPrefs, which defaults to 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuAchievementController : MonoBehaviour 
{
	public Text timer;
	string timerOriText;

	public Text counter;
	string counterOriText;

	public Text tapUse;
	public Text droneUse;
	public Text minigunUse;
	public Text nukeUse;

	[Serializable]
	public class ReplaceItem
	{
		public Text target;
		public string key;
		public string original = "{0}";
	}

	public ReplaceItem[] replaceList;

	// Use this for initialization
	void Start () {
		// The authored texts are kept as format strings; a gameTime of 90 is shown as "1.5".
		timerOriText = timer.text;
		counterOriText = counter.text;

		timer.text = string.Format (timerOriText, (MainData.gameTime/60f).ToString("0.0"), (MainData.worldPeaceTime/60f).ToString("0.0"));
		counter.text = string.Format (counterOriText, MainData.problemSolves.ToString(), MainData.innocentKills.ToString());

		foreach (var replaceData in replaceList) {
			var v = ObscuredPrefs.GetInt (replaceData.key, 0).ToString();
			replaceData.target.text = replaceData.target.text.Replace (replaceData.original, v);
		}
	}
	
	void OnValidate () {
		foreach (var replaceData in replaceList) {
			// An empty original would make string.Replace throw, so it falls back to "{0}".
			if (replaceData.original == string.Empty)
				replaceData.original = "{0}";
		}
	}
}
