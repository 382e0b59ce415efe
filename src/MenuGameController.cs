/*
 * Builds a weapon-pick menu and its tutorial. Start clones one button per entry of weaponList, and
 * those buttons either show the weapon's info or add it to the shared MainData.weaponSelectedList,
 * up to three distinct picks. updateDisplay copies that list into the slot images and enables the
 * play button only at three. onTapIn either refreshes the slots or, while the tutorial is not
 * skipped, runs startTutor, which plays speech over a dimmed screen, shows presetWeapons and
 * finally makes them the selection. While the tutorial is not skipped, removing a pick plays a
 * refusal speech instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Linq;

public class MenuGameController : MonoBehaviour {
	/// <summary>
	/// Slot i shows element i of MainData.weaponSelectedList; slots past the list's end are hidden.
	/// </summary>
	public Image[] slots;
	/// <summary>
	/// Template cloned once per weapon in Start, then hidden; the clones share its parent.
	/// </summary>
	public MenuGameControllerButton buttonSource;
	/// <summary>
	/// Seconds a speech line stays up before moving on, unless a click comes first.
	/// </summary>
	public float speechDuration = 5;
	public PlayerWeaponData[] weaponList;
	public Button playButton;
	public GameObject infoPanel;
	public Text infoTitle, infoDescription;
	public AudioClip soundAdd, soundRemove, soundFail;
	public Canvas bigScreenCanvas;
	public TutorLibrary tutorLibrary;

	//text
	public string[] beforeSpeech, afterSpeech, avoidRemoveSpeech;
	/// <summary>
	/// startTutor puts preset i into slot i, so this array must not be longer than slots.
	/// </summary>
	public PlayerWeaponData[] presetWeapons;
	
	[System.Serializable]
	public class TutorLibrary{
		public GameObject root;
		public Image black;
		public RectTransform usa;
		/// <summary>
		/// Set in Start; slide animations start or end 100 units left of this position.
		/// </summary>
		[System.NonSerialized] public Vector3 usaOriPos;
		public Transform bubble;
		public Text bubbleText;
	}


	// Use this for initialization
	void Start () {
		//feed weapons into ui
		Animation[] anmiations = bigScreenCanvas.GetComponentsInChildren<Animation>();
		foreach(Animation anim in anmiations){
			// Starts each animation at a random point so they don't all play in step.
			anim[anim.clip.name].normalizedTime = Random.Range(0,1f);
		}
		for(int i=0;i<weaponList.Length;i++){
			// Local copy so each listener captures its own weapon; capturing weaponList[i] would
			// read the shared loop variable when clicked.
			var weapon = weaponList[i];
			var newButton = Instantiate(buttonSource);
			newButton.transform.SetParent(buttonSource.transform.parent);
			newButton.transform.localScale = Vector3.one;
			newButton.transform.localPosition = Vector3.zero;
			newButton.transform.localRotation = Quaternion.identity;
			newButton.icon.sprite = weapon.icon;
			newButton.infoButton.onClick.AddListener(()=>{
				onWeaponInfo(weapon);
			});
			newButton.mainButton.onClick.AddListener(()=>{
				onWeaponSelect(weapon);
			});
		}
			
		buttonSource.gameObject.SetActive(false);
		infoPanel.SetActive(false);

		if(tutorLibrary.root.activeSelf){
			tutorLibrary.root.SetActive(false);
		}

		// Must run before either coroutine, because both offset the character from this position.
		tutorLibrary.usaOriPos = tutorLibrary.usa.localPosition;

		// Speech lines loaded by key, replacing any values set in the inspector.
		beforeSpeech = TextManager.general.GetList("tutor_before_weapon").ToArray();
		afterSpeech = TextManager.general.GetList("tutor_after_weapon").ToArray();
		avoidRemoveSpeech = TextManager.general.GetList("tutor_ban_weapon").ToArray();
	}

	/// <summary>
	/// index is a position in weaponSelectedList, which is also the slot index.
	/// </summary>
	public void onSelectedWeaponRemove(int index){
		if(MainData.skipTutor){
			MainData.weaponSelectedList.RemoveAt(index);
			updateDisplay();
			MusicSoundController.playSound(soundRemove);
		}else{
			StartCoroutine("avoidRemoveWeapon");
		}
	}

	IEnumerator avoidRemoveWeapon(){
		tutorLibrary.root.SetActive(true);
		tutorLibrary.usa.gameObject.SetActive(false);
		tutorLibrary.bubble.gameObject.SetActive(false);
		tutorLibrary.black.color = Color.clear;

		//black fade in
		tutorLibrary.usa.gameObject.SetActive(true);
		tutorLibrary.usa.localPosition = tutorLibrary.usaOriPos + new Vector3(-100,0,0);
		tutorLibrary.usa.DOLocalMove(tutorLibrary.usaOriPos,1);
		// Fades alpha from 0 to 0.5 over about one second; adding deltaTime makes the first frame
		// already slightly dark.
		for(float i=0;i<1;i+=Time.deltaTime){
			tutorLibrary.black.color = new Color(0,0,0,Mathf.Lerp(0,0.5f,i+Time.deltaTime));
			yield return null;
		}

		//bubble talk
		tutorLibrary.bubble.localScale = Vector3.zero;
		tutorLibrary.bubble.gameObject.SetActive(true);
		tutorLibrary.bubble.DOScale(Vector3.one,0.5f);

		for(int i=0;i<avoidRemoveSpeech.Length;i++){
			tutorLibrary.bubbleText.text = avoidRemoveSpeech[i];
			float timer = speechDuration;
			// Waits until the timer runs out or a click or tap lands this frame.
			while(timer>0 && !Input.GetMouseButtonDown(0)){
				timer -= Time.deltaTime;	
				yield return null;
			}
			// GetMouseButtonDown stays true for the whole frame, so without this frame the next
			// line would be skipped by the same click.
			yield return null;	//avoid touch the button
		}

		tutorLibrary.bubble.gameObject.SetActive(false);

		tutorLibrary.usa.DOLocalMove(tutorLibrary.usaOriPos + new Vector3(-100,0,0),1);
		// Dividing by 0.5 shortens the fade-out to about half a second.
		for(float i=0;i<1;i+=Time.deltaTime/0.5f){
			tutorLibrary.black.color = new Color(0,0,0,Mathf.Lerp(0.5f,0,i+Time.deltaTime));
			yield return null;
		}
		// The fade plus this wait take one second, matching the one-second slide out before the
		// overlay hides.
		yield return new WaitForSeconds(0.5f);

		tutorLibrary.root.SetActive(false);
	}

	void onWeaponSelect(PlayerWeaponData weapon){
		// Rejects the pick when three are already chosen or the weapon is a duplicate.
		if(MainData.weaponSelectedList.Count<3 && !MainData.weaponSelectedList.Contains(weapon)){
			MainData.weaponSelectedList.Add(weapon);
			updateDisplay();
			MusicSoundController.playSound(soundAdd);

			// Saved only when the third weapon is added.
			if(MainData.weaponSelectedList.Count == 3){
				MainData.saveSelectedWeapons();
			}
		}else{
			MusicSoundController.playSound(soundFail);
		}
	}
	void onWeaponInfo(PlayerWeaponData weapon){
		infoPanel.SetActive(true);
		infoTitle.text = weapon.title;
		infoDescription.text = weapon.description;
	}
	void updateDisplay(){
		for(int i=0;i<slots.Length;i++){
			if(i<MainData.weaponSelectedList.Count && MainData.weaponSelectedList[i] != null){
				slots[i].sprite = MainData.weaponSelectedList[i].icon;
				slots[i].gameObject.SetActive(true);
			}else{
				slots[i].gameObject.SetActive(false);
			}
		}
		playButton.interactable = MainData.weaponSelectedList.Count == 3;
	}

	//tutor
	public void onTapIn(){
		// Without the skip flag, entering the menu starts the tutorial instead of showing the
		// current selection.
		if(!MainData.skipTutor){
			StartCoroutine("startTutor");
		}else{
			updateDisplay();
		}
	}
		
	IEnumerator startTutor(){
		// Hides the slots and locks play until the presets are shown.
		for(int i=0;i<slots.Length;i++){
			slots[i].gameObject.SetActive(false);
		}
		playButton.interactable = false;
		tutorLibrary.root.SetActive(true);
		tutorLibrary.usa.gameObject.SetActive(false);
		tutorLibrary.bubble.gameObject.SetActive(false);
		tutorLibrary.black.color = Color.clear;

		//black fade in
		for(float i=0;i<1;i+=Time.deltaTime){
			tutorLibrary.black.color = new Color(0,0,0,Mathf.Lerp(0,0.5f,i+Time.deltaTime));
			yield return null;
		}

		//usa fade in
		tutorLibrary.usa.gameObject.SetActive(true);
		tutorLibrary.usa.localPosition = tutorLibrary.usaOriPos + new Vector3(-100,0,0);
		tutorLibrary.usa.DOLocalMove(tutorLibrary.usaOriPos,1);
		yield return new WaitForSeconds(1f);

		//bubble talk
		tutorLibrary.bubble.localScale = Vector3.zero;
		tutorLibrary.bubble.gameObject.SetActive(true);
		tutorLibrary.bubble.DOScale(Vector3.one,0.5f);

		for(int i=0;i<beforeSpeech.Length;i++){
			tutorLibrary.bubbleText.text = beforeSpeech[i];
			float timer = speechDuration;
			while(timer>0 && !Input.GetMouseButtonDown(0)){
				timer -= Time.deltaTime;	
				yield return null;
			}
			yield return null;	//avoid touch the button
		}

		tutorLibrary.bubble.gameObject.SetActive(false);

		for(float i=0;i<1;i+=Time.deltaTime/0.5f){
			tutorLibrary.black.color = new Color(0,0,0,Mathf.Lerp(0.5f,0,i+Time.deltaTime));
			yield return null;
		}

		// Fills the slots one by one, 0.33 seconds apart, with a sound for each.
		for(int i=0;i<presetWeapons.Length;i++){
			slots[i].gameObject.SetActive(true);
			slots[i].sprite = presetWeapons[i].icon;
			MusicSoundController.playSound(soundAdd);

			yield return new WaitForSeconds(0.33f);
		}

		tutorLibrary.bubble.localScale = Vector3.zero;
		tutorLibrary.bubble.gameObject.SetActive(true);
		tutorLibrary.bubble.DOScale(Vector3.one,0.5f);

		// Play becomes usable during the closing speech, but the selection is set only after that
		// speech ends.
		playButton.interactable = true;

		for(int i=0;i<afterSpeech.Length;i++){
			tutorLibrary.bubbleText.text = afterSpeech[i];
			float timer = speechDuration;
			while(timer>0 && !Input.GetMouseButtonDown(0)){
				timer -= Time.deltaTime;	
				yield return null;
			}
			yield return null;	//avoid touch the button
		}

		// A new list replaces the old one rather than clearing it, then takes the presets in
		// order.
		MainData.weaponSelectedList = new List<PlayerWeaponData>();
		MainData.weaponSelectedList.AddRange(presetWeapons);

		tutorLibrary.root.SetActive(false);
	}
}
