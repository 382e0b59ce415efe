/*
 * Drives the main menu. Start sets up ads, applies the saved avatar country and starts a random
 * track, and each LateUpdate passes every menu button's vertical screen position to its page and
 * handles the back key. Opening a page lifts its button's camera above the others and places
 * transitionView over that button. A coroutine then grows transitionView to fill the container
 * while fading the overlay, and onBackTap runs the reverse and restores the button. The field
 * current holds the open pair between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

//
//  For a textutre coordinate calculation see also: 
//  http://docs.unity3d.com/ScriptReference/RenderTexture.html
//  http://answers.unity3d.com/answers/1128035/view.html
//  anchorMin = (0, 0), anchorMax = (1, 1) 
//  anchoredPosition = (0, 0), sizeDelta = (0, 0) 
//  margin = (0, 0, 0, 0)
//  https://docs.unity3d.com/ScriptReference/Rect.html
//  https://docs.unity3d.com/ScriptReference/GUIUtility.ScreenToGUIRect.html
////////////////////////////////////////////////////////////////////////////

public class MainMenuController : MonoBehaviour {
	public CountryBallBackground[] avatars;
	public GameObject scrollContent;

	[Serializable]
	public class ButtonScenePair
	{
		public MainMenuButton button;
		public MenuPage scene;
	}
	public ButtonScenePair[] buttonScenePairs;
	public Canvas baseUI;
	public GameObject transitionRoot;
	public MainMenuButton transitionView;
	public Camera uiCamera;
	ButtonScenePair current;
	public CountryData defaultCountry;
	static bool startGame;
	public Action onBackTapHandle;

	public AudioClip[] musicList;
	[NonSerialized]
	public AudioClip music;

	public ScrollRect scrollDrag;
	public ScrollRect scrollFollow;

	void Start(){
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
		AdManager.RequestBanner();

		MainData.loadSelectedAvatar();

		foreach(var a in avatars)
			a.setCountry(MainData.avatarCountry);

		// Random.Range with integers excludes the upper bound, so any track may be picked; an
		// empty musicList makes the indexing throw.
		music = musicList[UnityEngine.Random.Range(0, musicList.Length)];
		MusicSoundController.playMusic(music);
    }

	void LateUpdate(){
		foreach (var pair in buttonScenePairs) {
			var r = pair.button.getScreenRect();
			// The result is the button's top edge as a fraction of the screen height plus the
			// button height: with a 1000 px screen and a 200 px button, yMin -200 gives 0 and yMin
			// 1000 gives 1200/1200 = 1.
			var position = ((r.yMin + r.height) / (Screen.height + r.height));
			pair.scene.updateScrollPosition(position);
		}

		// The back key first goes to an installed handler, then closes an open page, and quits
		// only when neither applies.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if (onBackTapHandle != null) {
				onBackTapHandle.Invoke();
			}else if (current != null) {
				onBackTap();
			}else{
				Application.Quit ();
			}
		}
	}

	public void onPlayTap(){
		SceneManager.LoadScene("main");
	}

	public void onPageTap(MenuPage selected)
	{
		// Clearing first means a page with no matching pair leaves nothing open.
		current = null;
		transitionRoot.SetActive(true);

		foreach (var pair in buttonScenePairs) {
			if (pair.scene == selected) {
				current = pair;
				// Depth 2 makes the chosen page's camera draw over the other button cameras, which
				// are reset to 0.
				pair.button.targetCamera.depth = 2;
			} else
				pair.button.targetCamera.depth = 0;
		}

		if (current != null) {
			// A disabled button skips its LateUpdate, so its camera stops following the button and
			// transitionView, which now points at the same camera, drives it instead.
			current.button.enabled = false;
			transitionView.targetCamera = current.button.targetCamera;
			transitionView.GetComponent<RectTransform>().position = current.button.transform.position;
			StartCoroutine(scaleInView());
			current.scene.SendMessage ("onTapIn", SendMessageOptions.DontRequireReceiver);
		}
	}

	IEnumerator scaleInView()
	{
		var container = transitionRoot.GetComponent<RectTransform> ();
		var rect = transitionView.GetComponent<RectTransform> ();
		var rect_r = rect.rect;
		// With both anchors at the centre, sizeDelta equals the rect's real size, so lerping
		// sizeDelta scales the view directly.
		rect.anchorMin = new Vector2(0.5f, 0.5f);
		rect.anchorMax = new Vector2(0.5f, 0.5f);
		rect.sizeDelta = rect_r.size;

		var rect_c = transitionView.transform.position= current.button.transform.position;
		float t = 0;
		Vector3 container_p;
		// Finds the world point on the container's plane under the screen centre; the view moves
		// there while it grows.
		RectTransformUtility.ScreenPointToWorldPointInRectangle(container,new Vector2(Screen.width / 2,Screen.height / 2), uiCamera, out container_p);

		current.button.referenceCamera.ResetProjectionMatrix ();
		CanvasGroup bg = transitionRoot.GetComponent<CanvasGroup> ();
		// Adding deltaTime makes the animation last about one second whatever the frame rate.
		while (t<1) {
			t += Time.deltaTime;
			rect.sizeDelta = Vector2.Lerp(rect_r.size, container.rect.size, t);
			transitionView.transform.position = Vector3.Lerp(rect_c, container_p, t);

			// The margin drops from 5 to 0 so the opened page ends up edge to edge.
			transitionView.margin = Mathf.Lerp(5, 0, t);
			bg.alpha = 1 - t;
			yield return null;
		}

		transitionRoot.gameObject.SetActive(false);
		// The base UI is hidden once the page fills the screen; scaleOutView shows it again before
		// shrinking.
		baseUI.gameObject.SetActive (false);
	}

	public void onBackTap(){
		if (current != null) {
			StartCoroutine(scaleOutView());
			current.scene.SendMessage ("onTapOut", SendMessageOptions.DontRequireReceiver);
			// Cleared right after starting the coroutine, which is why scaleOutView copies current
			// into pair on its first step.
			current = null;
		}
	}

	IEnumerator scaleOutView()
	{
		transitionRoot.gameObject.SetActive(true);
		baseUI.gameObject.SetActive (true);

		var pair = current;
		var container = transitionRoot.GetComponent<RectTransform> ();
		var rect = transitionView.GetComponent<RectTransform> ();
		var rect_r = rect.rect;
		var rect_c = transitionView.transform.position;
		float t = 0;
		Vector3 container_p;
		RectTransformUtility.ScreenPointToWorldPointInRectangle(container,new Vector2(Screen.width / 2,Screen.height / 2), uiCamera, out container_p);
		CanvasGroup bg = transitionRoot.GetComponent<CanvasGroup> ();
		while (t<1) {
			t += Time.deltaTime;
			// The button's size and position are read every frame, so the view lands on the button
			// even if the list moves meanwhile.
			rect.sizeDelta = Vector2.Lerp(rect_r.size, pair.button.GetComponent<RectTransform>().rect.size, t);
			transitionView.transform.position = Vector3.Lerp(rect_c, pair.button.transform.position, t);
			transitionView.margin = Mathf.Lerp(0, 5, t);
			bg.alpha = t;
			yield return null;
		}

		transitionRoot.gameObject.SetActive(false);
		// Re-enabling hands the camera back to the button's LateUpdate, and depth 0 puts it level
		// with the others again.
		pair.button.enabled = true;
		pair.button.targetCamera.depth = 0;
	}


	public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
	{
		Matrix4x4 ret = new Matrix4x4();
		// Each of the 16 entries is lerped on its own through the Matrix4x4 indexer; Mathf.Lerp
		// clamps time to between 0 and 1.
		for(int i = 0; i < 16; i++)
			ret[i] = Mathf.Lerp(from[i], to[i], time);

		return ret;
	}

	void OnDestroy(){
		AdManager.clearAdRequest ();
	}
}
