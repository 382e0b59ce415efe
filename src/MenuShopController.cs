/*
 * Runs the shop menu. Start fills the background with 42 randomly placed country balls. The ad
 * button pays coins for a finished rewarded video, and the draw button spends drawCost coins to
 * unlock a random locked country. A draw plays a gashapon animation with a looping sound.
 * spawnCountry then flies a ball in, and showResult opens the result panel after three seconds and
 * restores the menu music. Every alert is shown fully opaque, held, and faded out by fadeAlert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;

public class MenuShopController : MonoBehaviour {
	public MainMenuController main;
	public Text coinText;
	public MenuAvatarControllerProfile countryBall;
	public Vector3 decoSpawnArea;
	public Animation gashapon;
	public Transform[] countrySpawnPoints;
	public CountryBallBackground countrySource;

	public GameObject resultPanel;
	public MenuAvatarControllerProfile resultCountrProfile;
	public Text resultCountryText;
	CountryData selectedCountry;

	public AudioClip drawSound;
	AudioSource drawSoundSource;

	public CanvasGroup alertPanel;
	public Text alertText;

	public int adEarn = 60;

	public int drawCost = 100;

	IEnumerator Start () {
		alertPanel.gameObject.SetActive(false);
		coinText.text = MainData.coins.ToString();
		gashapon.gameObject.SetActive(false);
		countrySource.gameObject.SetActive(false);
		resultPanel.SetActive(false);

		yield return null;
		List<CountryData> countryList = new List<CountryData>();
		countryList.AddRange(MainData.countryList);
		countryList.AddRange(MainData.countryExtraList);

		List<MenuAvatarControllerProfile> decoration = new List<MenuAvatarControllerProfile>();
		// Each clone joins the template's parent with the template's scale and a random position
		// within plus or minus decoSpawnArea on each axis.
		for(int i=0;i<42;i++) {
			MenuAvatarControllerProfile ball = Instantiate<MenuAvatarControllerProfile>(countryBall);
			RectTransform ballRect = ball.GetComponent<RectTransform>();
			ballRect.SetParent(countryBall.transform.parent);
			ballRect.localRotation = Quaternion.identity;
			ballRect.localScale = countryBall.transform.localScale;
			ballRect.localPosition = new Vector3(Random.Range(-decoSpawnArea.x,decoSpawnArea.x),Random.Range(-decoSpawnArea.y,decoSpawnArea.y),Random.Range(-decoSpawnArea.z,decoSpawnArea.z));

			CountryData country = countryList[Random.Range(0,countryList.Count)];
			ball.setCountry(country);
			// A new ball with larger z is moved ahead of earlier siblings, so it is drawn first
			// and nearer balls cover it.
			foreach(MenuAvatarControllerProfile other in decoration) {
				if(ballRect.GetSiblingIndex() > other.transform.GetSiblingIndex()) {
					if(ballRect.localPosition.z > other.transform.localPosition.z) {
						ballRect.SetSiblingIndex(other.transform.GetSiblingIndex());
					}
				}
			}
			decoration.Add(ball);
		}
	}

	public void onAdTap() {
		ShowOptions options = new ShowOptions();
		options.resultCallback += onHandleShowResult;

		// When this returns false, no ad is offered and the player is told to wait.
		if(MainData.RegisteradMovieTimes())
		{
			if(Advertisement.IsReady("rewardedVideo")) {
				Advertisement.Show("rewardedVideo",options);
			}else{
				// With no rewarded video ready, 2 coins are paid instead.
				MainData.earnCoin(2);
				coinText.text = MainData.coins.ToString();

				alertPanel.gameObject.SetActive(true);
				alertText.text = "Some error happens. 2 coins for you.";
				alertPanel.alpha = 1;
				// Stopping by name first restarts the hold when an alert is already fading.
				this.StopCoroutine("fadeAlert");
				this.StartCoroutine("fadeAlert");
			}
		}else{
			alertPanel.gameObject.SetActive(true);
			alertText.text = "Please wait for tomorrow";
			alertPanel.alpha = 1;
			this.StopCoroutine("fadeAlert");
			this.StartCoroutine("fadeAlert");
		}
	}

	public void onDrawTap() {
		if(MainData.coins < drawCost) {
			alertPanel.gameObject.SetActive(true);
			alertText.text = "Not enough money";
			alertPanel.alpha = 1;
			this.StopCoroutine("fadeAlert");
			this.StartCoroutine("fadeAlert");
			return;
		}
		selectedCountry = MainData.getRandomLockedCountry();
		// Null means no locked country remains.
		if(selectedCountry == null) {
			alertPanel.gameObject.SetActive(true);
			alertText.text = "You already collected all countrys";
			alertPanel.alpha = 1;
			this.StopCoroutine("fadeAlert");
			this.StartCoroutine("fadeAlert");
			return;
		}
		// The unlock and the charge both happen before any animation plays.
		MainData.unlockCountry(selectedCountry);

		MainData.earnCoin(-drawCost);
		coinText.text = MainData.coins.ToString();
		StartCoroutine("playDraw");
		// The music player is handed a null clip while the draw sound loops at the music volume.
		MusicSoundController.playMusic(null);
		// The AudioSource is added on the first draw and reused afterwards.
		if(drawSoundSource == null) drawSoundSource = this.gameObject.AddComponent<AudioSource>();
		drawSoundSource.volume = MusicSoundController.musicVolume;
		drawSoundSource.clip = drawSound;
		drawSoundSource.loop = true;
		drawSoundSource.Play();
	}

	IEnumerator fadeAlert() {
		float timer = 0;
		yield return new WaitForSeconds(3);

		// After 3 s the alpha falls from 1 to 0 over one second, then the panel is hidden.
		while(timer < 1){
			timer += Time.deltaTime;
			alertPanel.alpha = 1-timer;
			yield return null;
		}
		alertPanel.gameObject.SetActive(false);
	}

	IEnumerator playDraw() {
		gashapon.gameObject.SetActive(true);
		gashapon.Play();
		while(gashapon.isPlaying) {
			yield return null;
		}
	}

	public void spawnCountry() {
		// drawSoundSource and selectedCountry are set by onDrawTap, so this needs a draw to have
		// run first.
		drawSoundSource.Stop();
		CountryBallBackground country = Instantiate<CountryBallBackground>(countrySource);
		country.gameObject.SetActive(true);
		country.transform.position = countrySpawnPoints[0].position;
		country.transform.localScale = Vector3.one*0.15f;
		Quaternion rot = Quaternion.Euler(Random.Range(-20f,20f),180,Random.Range(-60f,60f));
		// The ball starts with an extra 90° about x on top of the random tilt. The second tween
		// turns it to rot alone, and only then is showResult started.
		country.transform.localRotation = Quaternion.Euler(90,0,0)*rot;
		country.transform.DOMove(countrySpawnPoints[1].position,0.5f).SetEase(Ease.InSine).OnComplete(()=>{
			country.transform.DOMove(countrySource.transform.position,0.5f).SetEase(Ease.InSine);
			country.transform.DOLocalRotateQuaternion(rot,0.5f).SetEase(Ease.InSine).OnComplete(()=>{
				StartCoroutine(showResult(country));
			});
		});
		country.setCountry(selectedCountry);

		// Applied after setCountry, this turns 0.15 into 0.15 * 0.135 ≈ 0.02.
		country.transform.localScale *= 0.135f;
	}

	IEnumerator showResult(CountryBallBackground country) {
		yield return new WaitForSeconds(3);

		resultCountrProfile.setCountry(selectedCountry);
		resultCountryText.text = selectedCountry.getTitle();

		gashapon.gameObject.SetActive(false);
		Destroy(country.gameObject);
		resultPanel.SetActive(true);

		selectedCountry = null;
		MusicSoundController.playMusic(main.music);
	}

	void onHandleShowResult(ShowResult result)
	{
		// Only a finished video pays adEarn. Other results just refresh the coin label.
		if(result == ShowResult.Finished)
		{
			MainData.earnCoin(adEarn);
		}

		coinText.text = MainData.coins.ToString();
	}

	public void onResultOkayTap() {
		resultPanel.SetActive(false);
	}
}
