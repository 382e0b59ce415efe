/*
 * Plays the intro once per save as a coroutine; if MainData shows it already played, it goes
 * straight to nextScene. Otherwise it blacks out the view, plays the spotlight sound and restores
 * it, spins the chair and starts music. Each caption then pops in with a sound and waits for
 * MainData.talkSpeed real seconds or a left click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// This class handles the opening cutscene.
/// </summary>
public class OpeningController : MonoBehaviour {
	public string speakKey = "opening";
	
	public CountryBallBackground usa;
	public Transform chair;
	public Camera mainCamera;
	public Text speakText;
	public GameObject speakRoot;
	/// <summary>
	/// The texts that are to be put on screen.
	/// </summary>
	public string[] speaks;
	
	[System.Serializable]
	public class SoundLibrary {
		public AudioClip music;
		public AudioClip spotlight;
		public AudioClip chairSpin;
		public AudioClip chatBubble;
	}
	public SoundLibrary soundLibrary;
	public string nextScene;

	IEnumerator Start ()
	{
		MainData.unlockContent("opening");
		// A null clip never matches a real one, so any earlier track fades out when music is on.
		MusicSoundController.playMusic(null);
		speakRoot.SetActive(false);
		int mask = mainCamera.cullingMask;
		// A zero culling mask renders nothing until the spotlight; the saved mask restores the
		// view.
		mainCamera.cullingMask = 0;
		if(MainData.openingPlayed){
			Application.LoadLevel(nextScene);
		}else{
			MainData.openingPlayed = true;
			yield return new WaitForSeconds(1);
			MusicSoundController.playSound(soundLibrary.spotlight);
			yield return new WaitForSeconds(.1f);
			mainCamera.cullingMask = mask;
			yield return new WaitForSeconds(2);
			MusicSoundController.playSound(soundLibrary.chairSpin);
			chair.DORotate(new Vector3(0,180,0),2);
			yield return new WaitForSeconds(1);
			MusicSoundController.playMusic(soundLibrary.music);
			speakRoot.SetActive(true);
			List<string> speakList = TextManager.general.GetList(speakKey);
			string[] speaks = speakList.ToArray();
			foreach(string caption in speaks){
				MusicSoundController.playSound(soundLibrary.chatBubble);
				speakRoot.transform.localScale = Vector3.zero;
				speakRoot.transform.DOScale(1,.5f).SetEase(Ease.OutBack);
				speakText.text = caption;
				// Real time keeps the caption wait independent of Time.timeScale.
				float time = Time.realtimeSinceStartup;
				while(Time.realtimeSinceStartup-time<MainData.talkSpeed && !Input.GetMouseButtonDown(0)){
					yield return null;
				}
				// The extra frame stops the same click from also skipping the next caption.
				yield return null;
			}
			if(MainData.gameoverPreview){
				MainData.gameoverPreview = false;
				Application.UnloadLevel("opening");
				MainData.gameoverPreviewFallback();
			}else{
				Application.LoadLevel(nextScene);
			}
		}
	}
	void Update () {

	}
}
