/*
 * Runs one round of a game played on a sphere. It places country balls, forwards pointer events
 * from a UI area to the selected weapon, and starts either the scripted tutorial coroutine or the
 * wave coroutine. Each frame, Update drains happiness by the strongest active RepulsiveObject,
 * recovers it when none exist, respawns countries, drives the low-happiness alarm and checks for
 * the end. Difficulty rises through gameTimer on a learning curve and through solvedSpawns, which
 * grows after each cleared wave. The end path sets MainData.gameoverType, writes results to
 * TempData.current and loads the gameover scene after a timed message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;


/// <summary>
/// Awake stores the component in the static instance, and other code reaches the round through that
/// field.
/// </summary>
public class GameController : MonoBehaviour {

	public enum GameMode
	{
		Ready = 0,
		Gaming = 1,
		Pause = 2,
		End = 3,
	}

	/// <summary>
	/// Assigned in Awake; getLearningLerp reads the learning offset through this field rather than
	/// through this.
	/// </summary>
	public static GameController instance;
	public TestPanel testPanel;
	public UILibrary uiLibrary;
	public SourceLibrary sourceLibrary;
	public TutorLibrary tutorLibrary;
	public GameLibrary gameLibrary;
	public Setting setting;
	public SoundLibrary soundLibrary;
	public CameraController camera;
	/// <summary>
	/// All weapon objects in the scene; Start keeps only those whose data is in
	/// MainData.weaponSelectedList.
	/// </summary>
	public PlayerWeapon[] weapons;

	/// <summary>
	/// The selectable subset; currentWeaponIndex and the bottom buttons both index into this array,
	/// in the same order.
	/// </summary>
	private PlayerWeapon[] availableWeapons;
	private List<BottomWeaponButton> weaponButtons;
	private GameMode gameMode;

	/// <summary>
	/// Shown padded to six digits each frame.
	/// </summary>
	public int score;
	/// <summary>
	/// Clamped to 0..1 every frame in Update; 0 ends the round and below 0.2 starts the alarm.
	/// </summary>
	[RangeAttribute(0f, 1f)] public float happiness;
	/// <summary>
	/// Seconds since the round began; divided by learningCurveDuration to drive the learning curve.
	/// </summary>
	float gameTimer;
	/// <summary>
	/// Counts only frames with no active RepulsiveObject and is saved as the peace time on game
	/// over.
	/// </summary>
	float worldPeaceTimer;
	float triggerTimer;
	/// <summary>
	/// Grows only while countries are below target and spawning is not blocked; reduced by one
	/// period per successful respawn.
	/// </summary>
	float regenerateTimer;
	float coinTimer;

	/// <summary>
	/// Completed waves; it sets the wave budget, the gaps between spawns and when decorations and
	/// equipment start to appear.
	/// </summary>
	public int solvedSpawns;
	public bool testDecorationSpawn;
	public bool testToolSpawn;
	public bool testAllWeapons;

	bool isGameOver;
	int dragControlType;
	[NonSerialized] public float lastCountryKillTime;

	/// <summary>
	/// -1 means no weapon is selected, and every pointer handler then drops its event.
	/// </summary>
	private int currentWeaponIndex = -1;

	/// <summary>
	/// Each flag carries an InspectorButton attribute naming one of the test methods below.
	/// </summary>
	[Serializable]
	public class TestPanel
	{
		[InspectorButton("testReduceHappiness")]
		public bool reduceHappiness;

		[InspectorButton("testEndLearningCurve")]
		public bool endLearningCurve;
	}

	/// <summary>
	/// Update clamps the result, so repeated presses stop at zero and end the round.
	/// </summary>
	void testReduceHappiness()
	{
		happiness -= 0.1f;
	}

	/// <summary>
	/// Jumps the learning offset to the curve's value at 1, the end of the learning period.
	/// </summary>
	void testEndLearningCurve()
	{
		gameTimer = setting.learningCurveDuration;
	}

	/// <summary>
	/// Static, so it outlives this component; entries for destroyed objects are pruned lazily in
	/// getCrisisList.
	/// </summary>
	static List<MonoBehaviour> crisisRegisterList = new List<MonoBehaviour>();
	public static void registerCrisis(MonoBehaviour target)
	{
		crisisRegisterList.Add(target);
	}
	public static void unregisterCrisis(MonoBehaviour target)
	{
		crisisRegisterList.Remove(target);
	}
	/// <summary>
	/// Unity's == null is true for destroyed objects, so those are removed before the copy; callers
	/// get an array that later register calls do not change.
	/// </summary>
	public static MonoBehaviour[] getCrisisList()
	{
		crisisRegisterList.RemoveAll((item)=>{
			return item == null;
		});
		return crisisRegisterList.ToArray();
	}

	/// <summary>
	/// The curve input runs from 0 at start to 1 at learningCurveDuration and past 1 afterwards;
	/// with 60 s and 30 s elapsed the curve is read at 0.5. Past 1, the curve's own wrap mode
	/// decides the value.
	/// </summary>
	public float getLearningOffset()
	{
		return setting.learningCurve.Evaluate(gameTimer / setting.learningCurveDuration);
	}

	/// <summary>
	/// Mathf.Lerp clamps its t to 0..1, so a curve value outside that range still yields a result
	/// between a and b.
	/// </summary>
	public float getLearningLerp(float a, float b)
	{
		return Mathf.Lerp(a, b, instance.getLearningOffset());
	}

	/// <summary>
	/// Awake runs before any Start, so instance is set before other components read it in their
	/// Start.
	/// </summary>
	void Awake()
	{
		instance = this;

		TempData.startNew();
		MusicSoundController.playMusic(soundLibrary.music);
	}

	void Start()
	{
		if(MainData.everyPlayEnabled) {
			MonoBehaviour.print("everyplay");
		}

		// report game start
		if(MainData.avatarCountry != null) {
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("avatar", MainData.avatarCountry.name);
			parameters.Add("controlType", MainData.controlType.ToString());
			Analytics.CustomEvent ("start_game", parameters);
		}

		// dragStart registration
		EventTrigger.TriggerEvent evDragStart = new EventTrigger.TriggerEvent();
		// Each entry maps one pointer event on dragArea to a handler below that forwards it to the
		// current weapon.
		evDragStart.AddListener(OnEarthDragStart);
		uiLibrary.dragArea.triggers.Add( new EventTrigger.Entry() { callback = evDragStart, eventID = EventTriggerType.BeginDrag } );

		// dragEnd registration
		EventTrigger.TriggerEvent evDragEnd = new EventTrigger.TriggerEvent();
		evDragEnd.AddListener(OnEarthDragEnd);
		uiLibrary.dragArea.triggers.Add( new EventTrigger.Entry() { callback = evDragEnd, eventID = EventTriggerType.EndDrag } );

		// pointerStart registration
		EventTrigger.TriggerEvent evPointerStart = new EventTrigger.TriggerEvent();
		evPointerStart.AddListener(OnEarthPointerStart);
		uiLibrary.dragArea.triggers.Add( new EventTrigger.Entry() { callback = evPointerStart, eventID = EventTriggerType.PointerDown } );

		// pointerEnd registration
		EventTrigger.TriggerEvent evPointerEnd = new EventTrigger.TriggerEvent();
		evPointerEnd.AddListener(OnEarthPointerEnd);
		uiLibrary.dragArea.triggers.Add( new EventTrigger.Entry() { callback = evPointerEnd, eventID= EventTriggerType.PointerUp } );

		// tap registration
		EventTrigger.TriggerEvent evTap = new EventTrigger.TriggerEvent();
		evTap.AddListener(OnEarthTap);
		uiLibrary.dragArea.triggers.Add( new EventTrigger.Entry() { callback = evTap, eventID = EventTriggerType.PointerClick } );

		// available Weapons
		List<PlayerWeapon> tempAvailableWeapons = new List<PlayerWeapon>();
		// The result follows the order of the selection list; data with no matching weapon adds
		// nothing, and two weapons sharing one data are both added.
		foreach(PlayerWeaponData selectedData in MainData.weaponSelectedList) {
			for(var i=0; i<weapons.Length; i++) {
				if(weapons[i].data == selectedData) {
					tempAvailableWeapons.Add(weapons[i]);
				}
			}
		}
		availableWeapons = tempAvailableWeapons.ToArray();
		// A debug build with testAllWeapons offers every weapon and zeroes the grid's width delta
		// and spacing to lay out the extra buttons.
		if(Debug.isDebugBuild && testAllWeapons) {
			availableWeapons = weapons;
			var weaponGrid = sourceLibrary.weaponButton.transform.parent;
			weaponGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, weaponGrid.GetComponent<RectTransform>().sizeDelta.y);
			weaponGrid.GetComponent<HorizontalLayoutGroup>().spacing = 0;
		}

		// generate weapon
		weaponButtons = new List<BottomWeaponButton>();
		for(var i=0; i<availableWeapons.Length; i++) {
			// The template button lives inside the grid; clones go to the same parent and get unit
			// scale back, since SetParent keeps world scale by default.
			BottomWeaponButton weaponButton = GameObject.Instantiate<BottomWeaponButton>(sourceLibrary.weaponButton);
			weaponButton.target = availableWeapons[i];
			weaponButton.transform.SetParent(sourceLibrary.weaponButton.transform.parent);
			weaponButton.transform.localScale = Vector3.one;
			weaponButton.gameObject.SetActive(true);
			weaponButtons.Add(weaponButton);
		}
		// Selects the first weapon; the tutorial later clears the choice to -1.
		switchWeapon(0);

		uiLibrary.testPanel.SetActive(MainData.testMode);

		// hide alert lights
		uiLibrary.losingAlertRed.enabled = false;

		// generate country
		for(var i=0; i<setting.targetCountryNumber; i++) {
			// The ball != targetBall check below is needed because the new ball is already in
			// CountryBall.list.
			CountryBall targetBall = GameObject.Instantiate<CountryBall>(sourceLibrary.countryBall);
			targetBall.transform.parent = this.transform;
			var valid = false;
			do {
				// found location
				valid = true;
				// A random rotation puts the ball at EarthRadius along that direction; any spot
				// within 10 units of another ball is rejected and redrawn until a free one turns
				// up.
				targetBall.transform.rotation = UnityEngine.Random.rotation;
				targetBall.transform.position = targetBall.transform.rotation * Vector3.up * MainData.EarthRadius;

				// detect collision
				foreach(CountryBall ball in CountryBall.list) {
					if(ball != targetBall && Vector3.Distance(ball.transform.position, targetBall.transform.position) < 10f) {
						valid = false;
						break;
					}
				}

				// set other items
				if(Debug.isDebugBuild && testDecorationSpawn) {
					targetBall.setObject( MainData.decorationList[UnityEngine.Random.Range(0, MainData.decorationList.Count)] );
				}
				if(Debug.isDebugBuild && testToolSpawn) {
					targetBall.setObject( MainData.equipmentList[UnityEngine.Random.Range(0, MainData.equipmentList.Count)] );
				}
			} while(!valid);
			// Countries are drawn uniformly at random and may repeat.
			targetBall.setCountry( MainData.countryList[UnityEngine.Random.Range(0, MainData.countryList.Count)] );
		}

		if(uiLibrary.tutorialPanel.gameObject.activeSelf) {
			uiLibrary.tutorialPanel.gameObject.SetActive(false);
		}

		// avatar ball
		if(MainData.avatarCountry) {
			gameLibrary.rightBall.setCountry(MainData.avatarCountry);
		}

		// start game
		score = 0;
		happiness = 1f;
		triggerTimer = 0f;
		gameTimer = 0f;

		soundLibrary.droneFlight.volume = MusicSoundController.soundVolume;

		tutorLibrary.blackBlock1.gameObject.SetActive(false);
		tutorLibrary.leadingPath.gameObject.SetActive(false);
		tutorLibrary.ring.SetActive(false);

		// startTutor sets skipTutor when it finishes, so later rounds go straight to the waves.
		if(MainData.skipTutor) {
			StartCoroutine("spawnEnemies");
		} else {
			StartCoroutine("startTutor");
		}
	}

	/// <summary>
	/// Each tutorial step waits for the player (a touch, aiming the camera, picking a weapon,
	/// solving a crisis) before the next one. Happiness is held at 0.6 or above while the crisis is
	/// open, and normal waves begin only when spawnEnemies is started at the end.
	/// </summary>
	IEnumerator startTutor()
	{
		// reset
		switchWeapon(-1);
		foreach(BottomWeaponButton weaponButton in this.weaponButtons) {
			weaponButton.interactable = false;
		}

		tutorLibrary.blackBlock1.gameObject.SetActive(true);
		// The zero-length fade makes the overlay transparent at once, and the next call fades it
		// to 0.7 over one second.
		tutorLibrary.blackBlock1.CrossFadeAlpha(0f, 0f, false);
		tutorLibrary.blackBlock1.CrossFadeAlpha(0.7f, 1f, false);
		yield return new WaitForSeconds(1f);

		// introduction
		List<string> tutor1text = TextManager.general.GetList("tutor_1");
		// Every line but the last stays 8 seconds; the last is shown with -1 and is not waited on,
		// so the next step starts while it is still shown.
		for(var i=0; i<tutor1text.Count; i++) {
			if(i < tutor1text.Count-1) {
				uiLibrary.upperTextBubble.showText(tutor1text[i], false, 8);
				yield return new WaitForSeconds(8);
			} else {
				uiLibrary.upperTextBubble.showText(tutor1text[i], false, -1f);
			}
		}

		// draw 3d
		tutorLibrary.blackBlock1.CrossFadeAlpha(0f, 0.5f, false);
		yield return new WaitForSeconds(0.5f);
		tutorLibrary.blackBlock1.gameObject.SetActive(false);

		// Polls each frame until a finger is on the screen.
		while(Input.touchCount == 0) {
			yield return null;
		}

		// region introduction
		List<string> tutor2text = TextManager.general.GetList("tutor_2");
		for(var i=0; i<tutor2text.Count; i++) {
			if(i < tutor2text.Count-1) {
				uiLibrary.upperTextBubble.showText(tutor2text[i], false, 8);
				yield return new WaitForSeconds(8);
			} else {
				uiLibrary.upperTextBubble.showText(tutor2text[i], false, -1f);
			}
		}

		// crisis introduction
		List<CountryBall> innocentBalls = CountryBall.getInnocentList();
		// A random innocent ball gets the tutorial crisis, giving the arrow and leading path a
		// fixed target.
		CountryBall blueprintBall = innocentBalls[ UnityEngine.Random.Range(0, innocentBalls.Count) ];
		setCrisis( tutorLibrary.tutorCrisis, blueprintBall );
		yield return new WaitForSeconds(0.01f);
		tutorLibrary.leadingPath.gameObject.SetActive(true);
		tutorLibrary.arrow.gameObject.SetActive(true);
		tutorLibrary.arrow.target = blueprintBall.transform;

		// locate leading path to tutor position
		Quaternion blueprintRotator = Quaternion.identity;
		do {
			Ray updatedRay;
			// A ray through a point just below the screen centre is tested against a radius-68
			// sphere at the origin. The returned ray origin draws the leading path, and the loop
			// ends once that point lies within 10 degrees of the ball as seen from the centre.
			if(SphereDetect.raycast(Camera.main.ViewportPointToRay( new Vector3(0.5f, 0.4f) ), Vector3.zero, 68f, out updatedRay)) {
				tutorLibrary.leadingPath.updateMesh(updatedRay.origin, blueprintBall.transform.up);
				if(Vector3.Angle(updatedRay.origin, blueprintBall.transform.position) < 10f) {
					break;
				}
			}
			yield return null;
		} while(true);

		// found blueprint
		tutorLibrary.leadingPath.gameObject.SetActive(false);

		// advanced
		List<string> tutor3text = TextManager.general.GetList("tutor_3");
		for(var i=0; i<tutor3text.Count; i++) {
			if(i < tutor3text.Count-1) {
				uiLibrary.upperTextBubble.showText(tutor3text[i], false, 8);
				yield return new WaitForSeconds(8);
			} else {
				uiLibrary.upperTextBubble.showText(tutor3text[i], false, -1f);
			}
		}
		tutorLibrary.ring.SetActive(true);
		var corners = new Vector3[4];
		this.weaponButtons[0].GetComponent<RectTransform>().GetWorldCorners(corners);
		// The mean of the button's four world corners puts the ring on its centre.
		tutorLibrary.ring.transform.position = (corners[0] + corners[1] + corners[2] + corners[3])/4f;

		// enable weapons
		foreach(BottomWeaponButton weaponButton in this.weaponButtons) {
			weaponButton.interactable = true;
		}
		// Waits until the player picks any weapon.
		while(this.currentWeaponIndex == -1) {
			yield return null;
		}

		// prevIndex starts at -1, so the first pass shows a message and later passes show one only
		// when the choice changes. Weapon 0 hides the ring with tutor_4a; any other index shows it
		// again with tutor_4b.
		int prevIndex = -1;
		while(!blueprintBall.isInnocent()) {
			if(prevIndex != this.currentWeaponIndex) {
				prevIndex = this.currentWeaponIndex;
				if(this.currentWeaponIndex == 0) {
					tutorLibrary.ring.SetActive(false);
					uiLibrary.upperTextBubble.showText(TextManager.general.GetOne("tutor_4a"), false, -1f);
				} else {
					tutorLibrary.ring.SetActive(true);
					uiLibrary.upperTextBubble.showText(TextManager.general.GetOne("tutor_4b"), false, -1f);
				}
			}
			// Holding happiness at 0.6 keeps the drain from ending the round during the tutorial.
			if(happiness < 0.6f) {
				happiness = 0.6f;
			}

			yield return null;
		}

		tutorLibrary.arrow.gameObject.SetActive(false);
		tutorLibrary.leadingPath.gameObject.SetActive(false);
		tutorLibrary.ring.SetActive(false);

		// The closing text depends on which weapon was selected when the crisis was solved.
		if(this.currentWeaponIndex == 0) {
			List<string> tutor5text = TextManager.general.GetList("tutor_5a");
			for(var i=0; i<tutor5text.Count; i++) {
				if (i == 0) {
					uiLibrary.upperTextBubble.showText(tutor5text[i], false, 4);
					yield return new WaitForSeconds(4);
				} else if(i < tutor5text.Count-1) {
					uiLibrary.upperTextBubble.showText(tutor5text[i], false, 8);
					yield return new WaitForSeconds(8);
				} else {
					uiLibrary.upperTextBubble.showText(tutor5text[i], false, 4);
				}
			}
		} else {
			List<string> tutor5text = TextManager.general.GetList("tutor_5b");
			for(var i=0; i<tutor5text.Count; i++) {
				if(i < tutor5text.Count-1) {
					uiLibrary.upperTextBubble.showText(tutor5text[i], false, 6);
					yield return new WaitForSeconds(8);
				} else {
					uiLibrary.upperTextBubble.showText(tutor5text[i], false, 6);
				}
			}
		}

		// Restores full happiness and marks the tutorial done before waves begin.
		MainData.skipTutor = true;
		happiness = 1f;
		StartCoroutine("spawnEnemies");
	}

	CountryBall gettCountryNotInView()
	{
		return null;
	}

	/// <summary>
	/// With no crisis given, one is drawn from gameLibrary.crisises with equal weight: value
	/// becomes the count times a random number and loses 1 per entry until it is at most 0. With 4
	/// crises and random 0.6, 2.4 drops to -0.6 at the third entry. By crisisType, an Event spawns
	/// its prefab, a Character is placed on the sphere and a CountryAction attaches to a ball. Each
	/// gets a RepulsiveObject carrying the crisis data that Update reads.
	/// </summary>
	void setCrisis(CrisisData currentCrisis = null, CountryBall ball = null)
	{
		// locate data
		if(currentCrisis == null) {
			float value = 0;
			foreach(CrisisData crisis in gameLibrary.crisises) {
				value += 1;
			}
			value *= UnityEngine.Random.value;
			foreach(CrisisData crisis in gameLibrary.crisises) {
				value-=1;
				if(value <= 0) {
					currentCrisis = crisis;
					break;
				}
			}
		}

		// spawn crisis
		if(currentCrisis != null) {
			// show message on upper panel
			List<string> texts = TextManager.GetList(currentCrisis.name, "player", "common");
			// One of the texts for this crisis is chosen at random for the upper bubble.
			uiLibrary.upperTextBubble.showText(texts[UnityEngine.Random.Range(0, texts.Count)], false);

			if(currentCrisis.crisisType == CrisisData.CrisisType.Event) {
				// "Prefab of Repulsive Factor"
				GameObject sourceTarget = currentCrisis.source as GameObject;
				GameObject targetObject = GameObject.Instantiate(sourceTarget);
				targetObject.name = currentCrisis.name;
				RepulsiveObject objectComponent = targetObject.AddComponent<RepulsiveObject>();
				objectComponent.data = currentCrisis;
				objectComponent.relative = currentCrisis.source;
			} else if(currentCrisis.crisisType == CrisisData.CrisisType.Character) {
				// "Disaster Character"
				GameObject sourceTarget = currentCrisis.source as GameObject;
				GameObject targetObject = GameObject.Instantiate(sourceTarget);
				targetObject.name = currentCrisis.name;

				// override the position
				Quaternion randomRotator = Quaternion.FromToRotation(Vector3.up, - Camera.main.transform.position);
				randomRotator = randomRotator
					* Quaternion.Euler( UnityEngine.Random.Range(-90f,90f), UnityEngine.Random.Range(-90f,90f), 0f );
				Vector3 targetPosition = randomRotator * Vector3.up * MainData.EarthRadius;

				targetObject.transform.position = targetPosition;
				// Pointing up along the outward normal makes the character stand on the surface.
				targetObject.transform.up = targetPosition.normalized;

				// add object
				RepulsiveObject objectComponent = targetObject.AddComponent<RepulsiveObject>();
				objectComponent.data = currentCrisis;
				objectComponent.relative = currentCrisis.source;
			} else if(currentCrisis.crisisType == CrisisData.CrisisType.CountryAction) {

				// "Country State"

				if(ball == null) {
					List<CountryBall> innocentBalls = CountryBall.getInnocentList();
					if(innocentBalls.Count > 0) {
						ball = innocentBalls[UnityEngine.Random.Range(0, innocentBalls.Count)];
					}
				}
				if(ball != null) {

					ObjectData dataComponent = currentCrisis.source as ObjectData;
					ball.setObject(dataComponent);

					RepulsiveObject objectComponent = ball.gameObject.AddComponent<RepulsiveObject>();
					objectComponent.data = currentCrisis;
					objectComponent.relative = currentCrisis.source;
				}

			}

			// do tutorial
			if(!MainData.didShowTutor(currentCrisis.name)) {
				uiLibrary.tutorialPanel.show(currentCrisis.instructionData);
				MainData.markShownTutor(currentCrisis.name);
			}
		}
	}

	/// <summary>
	/// Spawns the chosen crisis and stops the wave coroutine, so no further waves come this round
	/// after a test spawn.
	/// </summary>
	public void onTestSpawnEnemy(int index)
	{
		triggerTimer = -5f;
		setCrisis( gameLibrary.crisises[index], null );
		StopCoroutine("spawnEnemies");
	}

	public float getTimer()
	{
		return gameTimer;
	}

	void Update() {
		// Once goGameOver has run, this early return freezes happiness, timers and spawning while
		// doGameOver plays.
		if(this.isGameOver) {
			return;
		}

		gameTimer += Time.deltaTime;

		// check countdown
		var preventSpawning = false;
		var hasBigBossCrisis = false;
		var maxReducePerSecond = 0f;
		// Only the strongest drain counts, not the sum: with crises at 0.02 and 0.05 per second,
		// 0.05 applies. One preventSpawning crisis halts country respawns, and one bigBoss crisis
		// switches the music.
		foreach(RepulsiveObject obj in RepulsiveObject.list) {
			if(obj.data.bigBoss) {
				hasBigBossCrisis = true;
			}
			maxReducePerSecond = Mathf.Max(maxReducePerSecond, obj.data.reducePerSecond);
			preventSpawning |= obj.data.preventSpawning;
		}
		// The factor goes from 0.5 to 1 as the learning offset rises, so a 0.04 drain at offset 0
		// costs 0.02 per second.
		happiness -= maxReducePerSecond * Time.deltaTime * Mathf.Lerp(0.5f, 1f, this.getLearningOffset());
		uiLibrary.happinessBar.reducing = maxReducePerSecond > 0;

		// recover happiness if no trouble

		if(RepulsiveObject.list.Count == 0) {
			// Recovery and peace time both need an empty crisis list.
			happiness += setting.HappinessRecover * Time.deltaTime;
			worldPeaceTimer += Time.deltaTime;
		}

		happiness = Mathf.Clamp01(happiness);

		// sound
		MusicSoundController.playMusic( (hasBigBossCrisis)?soundLibrary.musicUrgent:soundLibrary.musicNormal );

		// spawn coin
		if(setting.coinTime > 0) {
			// Subtracting coinTime instead of resetting carries leftover time over; a coinTime of
			// 0 or less turns coins off. Coins sit 3 units above the surface in a random
			// direction.
			this.coinTimer += Time.deltaTime;
			if(coinTimer > setting.coinTime) {
				coinTimer -= setting.coinTime;
				GameObject coinUI = GameObject.Instantiate<GameObject>(sourceLibrary.coin);
				coinUI.transform.rotation = UnityEngine.Random.rotation;
				coinUI.transform.position = coinUI.transform.up * (MainData.EarthRadius + 3);
			}
		}

		// create normal country
		if(CountryBall.list.Count < setting.targetCountryNumber && !preventSpawning) {
			this.regenerateTimer += Time.deltaTime;
			if(this.regenerateTimer > setting.regenerateTimer) {
				Quaternion randomRotator = Quaternion.FromToRotation(Vector3.up, - Camera.main.transform.position);
				randomRotator = randomRotator
					* Quaternion.Euler( UnityEngine.Random.Range(-90f,90f), UnityEngine.Random.Range(-90f,90f), 0f );
				Vector3 targetPosition = randomRotator * Vector3.up * MainData.EarthRadius;

				var valid = true;

				// detect collision
				foreach(CountryBall ball in CountryBall.list) {
					if(Vector3.Distance(ball.transform.position, targetPosition) < 10f) {
						valid = false;
						break;
					}
				}

				if(valid) {
					CountryBall targetBall = GameObject.Instantiate<CountryBall>(sourceLibrary.countryBall);
					targetBall.transform.parent = this.transform;
					targetBall.transform.rotation = randomRotator;
					targetBall.transform.position = targetPosition;

					targetBall.setCountry( MainData.countryList[UnityEngine.Random.Range(0, MainData.countryList.Count)] );
					this.regenerateTimer -= setting.regenerateTimer;

					// Past spawnDecoration solved waves a new ball gets a decoration 80% of the
					// time, and past spawnGadget also an equipment item; the test flags force
					// both. Countries marked nonBall draw from their own lists, and an empty list
					// skips the step.
					if(testDecorationSpawn || (solvedSpawns > setting.spawnDecoration && UnityEngine.Random.value < 0.8f)) {
						List<ObjectData> objList = (!targetBall.getCountry().nonBall)? MainData.decorationList:MainData.decorationListForNotBall;
						if(objList.Count > 0) {
							targetBall.setObject( objList[UnityEngine.Random.Range(0, objList.Count)] );
						}
					}
					if(testToolSpawn || (solvedSpawns > setting.spawnGadget && UnityEngine.Random.value < 0.8f)) {
						List<ObjectData> objList = (!targetBall.getCountry().nonBall)? MainData.equipmentList:MainData.equipmentListForNotBall;
						if(objList.Count > 0) {
							targetBall.setObject( objList[UnityEngine.Random.Range(0, objList.Count)] );
						}
					}
				}
			}
		}

		// show alert when difficult
		if(happiness < 0.2f) {
			if(!soundLibrary.losingAlert.isPlaying) {
				soundLibrary.losingAlert.Play();
			}
			Color outColor = uiLibrary.losingAlertRed.color;
			if(!uiLibrary.losingAlertRed.enabled) {
				uiLibrary.losingAlertRed.enabled = true;
				outColor.a = 0f;
			}
			outColor.a = Mathf.PingPong(soundLibrary.losingAlert.time/soundLibrary.losingAlert.clip.length/0.5f, 1) * 0.6f;
			uiLibrary.losingAlertRed.color = outColor;
		} else {
			if(soundLibrary.losingAlert.isPlaying) {
				soundLibrary.losingAlert.Stop();
			}
			if(uiLibrary.losingAlertRed.enabled) {
				Color outColor = uiLibrary.losingAlertRed.color;
				// Fades at 1.2 alpha per second, so from 0.6 it takes half a second; MoveTowards
				// lands exactly on 0, where the graphic is disabled.
				outColor.a = Mathf.MoveTowards(outColor.a, 0, Time.deltaTime*0.6f/0.5f);
				uiLibrary.losingAlertRed.color = outColor;
				if(outColor.a == 0) {
					uiLibrary.losingAlertRed.enabled = false;
				}
			}
		}

		// check endgame
		if(happiness <= 0 || CountryBall.getInnocentList().Count < setting.instantEndCountryNumber) {
			// replace game over story
			float factor = 0f;
			foreach(TempData.PlayerDepression record in TempData.current.playerDepressRecord) {
				if(Time.time - record.time < 30) {
					factor += record.happiness;
				}
			}
			if(factor > 0.4f) {
				MainData.gameoverType = MainData.GameOverType.PlayerDamageTooMuch;
			} else {
				if(CountryBall.getInnocentList().Count < setting.lowEndingCountryNumber) {
					MainData.gameoverType = MainData.GameOverType.NotEnoughPopulation;
				} else {
					MainData.gameoverType = MainData.GameOverType.TooDepressive;
				}
			}
			goGameOver();
		}

		// update UI
		uiLibrary.score.text = this.score.ToString("000000");
		uiLibrary.happinessBar.value = happiness;

		// pause
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(!uiLibrary.pausePanel.gameObject.activeSelf) {
				this.onPauseTap();
			} else {
				uiLibrary.pausePanel.onExitTap();
			}
		}

		// Drone volume follows the last drone in the list: at normalized time 0.25 it plays at 75%
		// of soundVolume. With volume at zero the whole block is skipped and the sound stays as it
		// was.
		if(MusicSoundController.soundVolume > 0) {
			if(Drone.list.Count > 0) {
				if(!soundLibrary.droneFlight.isPlaying) {
					soundLibrary.droneFlight.Play();
				}
				float dist = Drone.list[Drone.list.Count-1].getNormalizedTime();
				soundLibrary.droneFlight.volume = MusicSoundController.soundVolume * (1f-dist);
			} else {
				if(soundLibrary.droneFlight.isPlaying) {
					soundLibrary.droneFlight.Stop();
				}
			}
		}
	}

	/// <summary>
	/// Losing focus opens the pause panel the same way the pause button does.
	/// </summary>
	void OnApplicationFocus(bool value) {
		if(!value) {
			this.onPauseTap();
		}
	}

	/// <summary>
	/// The slider value is rounded, so 12.6 becomes 13.
	/// </summary>
	public void setSolvedSpawnsForTest(float value)
	{
		this.solvedSpawns = Mathf.RoundToInt(value);
	}

	#region spawnEnemy

	/// <summary>
	/// Runs waves without end: each gets a budget from solvedSpawns and spends it on either a
	/// sequence of one crisis type or parallel random picks. It then waits for RepulsiveObject.list
	/// to empty, bumps solvedSpawns and pauses.
	/// </summary>
	IEnumerator spawnEnemies()
	{
		yield return new WaitForSeconds(5);

		// first credits
		while(true) {
			// Budget = x + solved / y * lerp(z, w, phase), where phase is the position inside
			// littlePeriod. Defaults with 6 solved: 6 % 4 / 4 = 0.5 gives 0.75, 6 / 3 * 0.75 =
			// 1.5, plus 1 gives 2.5. The lerp makes the budget rise within each period and drop at
			// its start.
			float credits = setting.spawnPowerValue.x + solvedSpawns/setting.spawnPowerValue.y * Mathf.Lerp(setting.spawnPowerValue.z, setting.spawnPowerValue.w, (solvedSpawns % setting.littlePeriod)/setting.littlePeriod);
			if(credits < 1f) credits = 1f;

			print("round " + solvedSpawns + " " + credits);
			if(UnityEngine.Random.value < 0.5f) {
				credits = 0.5f + credits;
				print("seq " + credits);

				CrisisData lastCrisis = null;

				// dice
				List<CrisisData> candidates = new List<CrisisData>();
				float value = 0;
				// Crises below level 1.5 weigh 1; heavier ones weigh clamp01(credits - 1.5) * 0.5,
				// so they appear only above 1.5 credits and reach 0.5 weight at 2.5.
				foreach(CrisisData crisis in gameLibrary.crisises) {
					if(crisis.level < 1.5f) {
						candidates.Add(crisis);
						value += 1;
					} else {
						candidates.Add(crisis);
						value += Mathf.Clamp01(credits - 1.5f)*0.5f;
					}
				}
				value *= UnityEngine.Random.value;
				foreach(CrisisData crisis in candidates) {
					value -= (crisis.level < 1.5f)? 1 : Mathf.Clamp01(credits - 1.5f)*0.5f;
					if(value <= 0) {
						lastCrisis = crisis;
						break;
					}
				}

				// Repeats the chosen crisis up to five times while credits stay positive; 3
				// credits at level 1 give three spawns. The gap shrinks from 5 s to 2 s by 64
				// solved waves and stays there.
				for(var i=0; i<5 && credits > 0; i++) {
					credits -= lastCrisis.level;

					setCrisis( lastCrisis );

					float wait = Mathf.Lerp(5f, 2f, solvedSpawns/64f);
					yield return new WaitForSeconds(wait);
				}

			} else {
				// Parallel picks are capped at 20 credits; a pick above the remaining credits is
				// redrawn at once without a frame wait, and spawns that fit come 2 s apart.
				if(credits > 20f) {
					credits = 20f;
				}
				print("par " + credits);
				while(credits >= 1f) {
					CrisisData nextData = gameLibrary.crisises[UnityEngine.Random.Range(0, gameLibrary.crisises.Length)];
					if(nextData.level <= credits) {
						setCrisis( nextData );
						credits -= nextData.level;

						yield return new WaitForSeconds(2);
					}
				}
			}

			// wait until all cleared
			while(RepulsiveObject.list.Count > 0) {
				yield return null;
			}
			yield return new WaitForSeconds(1);

			// next credits
			TempData.current.crisisFixedRecord++;
			solvedSpawns++;
			print("round" + solvedSpawns + " finish");
			// The pause between waves shrinks from 5 s to 2 s over 100 waves.
			yield return new WaitForSeconds( Mathf.Lerp(5, 2, solvedSpawns/100f) );
			uiLibrary.testDifficultySlider.value = solvedSpawns;
		}
	}

	#endregion

	public void switchWeapon(PlayerWeapon weapon)
	{
		// IndexOf gives -1 for a weapon not in availableWeapons, which clears the selection.
		switchWeapon(Array.IndexOf(availableWeapons, weapon));
	}

	public void switchWeapon(int index)
	{
		// The old weapon is deactivated before the new one activates; choosing the current index
		// deactivates and reactivates it.
		if(currentWeaponIndex != -1) {
			availableWeapons[currentWeaponIndex].deactivite();
		}
		currentWeaponIndex = index;
		if(currentWeaponIndex != -1) {
			availableWeapons[currentWeaponIndex].activite();
		}
	}
	public void OnEarthDragStart (BaseEventData baseEvent)
	{
		if(currentWeaponIndex >= 0) {
			availableWeapons[currentWeaponIndex].onEarthDragStart(baseEvent);
		}
	}

	public void OnEarthDrag (BaseEventData baseEvent)
	{
		if(currentWeaponIndex >= 0) {
			availableWeapons[currentWeaponIndex].onEarthDrag(baseEvent);
		}
	}
	
	public void OnEarthDragEnd (BaseEventData baseEvent)
	{
		if(currentWeaponIndex >= 0) {
			availableWeapons[currentWeaponIndex].onEarthDragEnd(baseEvent);
		}
	}

	public void OnEarthPointerStart (BaseEventData baseEvent)
	{
		if(currentWeaponIndex >= 0) {
			availableWeapons[currentWeaponIndex].onEarthPointerStart(baseEvent);
		}
	}

	public void OnEarthPointerEnd (BaseEventData baseEvent)
	{
		if(currentWeaponIndex >= 0) {
			availableWeapons[currentWeaponIndex].onEarthPointerEnd(baseEvent);
		}
	}

	public void OnEarthTap (BaseEventData baseEvent)
	{
		if(currentWeaponIndex >= 0) {
			availableWeapons[currentWeaponIndex].onEarthTap(baseEvent);
		}
	}

	public void countrySpeak(CountryBall ball, string message)
	{
		// The clone takes the template's parent, local transform and size, so every bubble starts
		// with the template's layout.
		CountryOnEarthTextBubble textBubble = GameObject.Instantiate<CountryOnEarthTextBubble>(uiLibrary.countryTextBubbleSource);
		textBubble.transform.SetParent(uiLibrary.countryTextBubbleSource.transform.parent);
		textBubble.transform.localPosition = uiLibrary.countryTextBubbleSource.transform.localPosition;
		textBubble.transform.localRotation = uiLibrary.countryTextBubbleSource.transform.localRotation;
		textBubble.transform.localScale = uiLibrary.countryTextBubbleSource.transform.localScale;
		textBubble.GetComponent<RectTransform>().sizeDelta = uiLibrary.countryTextBubbleSource.GetComponent<RectTransform>().sizeDelta;
		textBubble.speak(ball, message);
	}

	public void countrySpeak(Texture icon, string message)
	{
		CountryOnEarthTextBubble textBubble = GameObject.Instantiate<CountryOnEarthTextBubble>(uiLibrary.countryTextBubbleSource);
		textBubble.transform.SetParent(uiLibrary.countryTextBubbleSource.transform.parent);
		textBubble.transform.localPosition = uiLibrary.countryTextBubbleSource.transform.localPosition;
		textBubble.transform.localRotation = uiLibrary.countryTextBubbleSource.transform.localRotation;
		textBubble.transform.localScale = uiLibrary.countryTextBubbleSource.transform.localScale;
		textBubble.GetComponent<RectTransform>().sizeDelta = uiLibrary.countryTextBubbleSource.GetComponent<RectTransform>().sizeDelta;
		textBubble.speak(icon, message);
	}

	public void onPauseTap()
	{
		// Shows the pause panel and requests a banner ad.
		uiLibrary.pausePanel.gameObject.SetActive(true);
		AdManager.RequestBanner();
	}

	public void onResumeTap()
	{

	}

	public void goGameOver()
	{
		// The flag makes the ending run once, and it also stops Update.
		if(!isGameOver) {
			isGameOver = true;
			StartCoroutine("doGameOver");
		}
	}

	/// <summary>
	/// Loads the gameover scene in the background but holds activation: about 1 s with a blank
	/// message, then the cause for 3 s. Both waits use realtimeSinceStartup, so they are not
	/// affected by Time.timeScale.
	/// </summary>
	public IEnumerator doGameOver()
	{
		AsyncOperation ao = SceneManager.LoadSceneAsync("gameover");
		ao.allowSceneActivation = false;

		Analytics.CustomEvent ("game_over", new Dictionary<string, object>
			{
				{ "happiness", happiness },
				{ "score", score },
				{ "timer", getTimer() },
			});

		// Results go to TempData.current, which outlives this scene.
		TempData.current.scoreRecord = score;
		TempData.current.timeRecord = gameTimer;
		TempData.current.worldPeaceTimeRecord = worldPeaceTimer;
		TempData.current.crisisFixedRecord = solvedSpawns;

		uiLibrary.gameOver.SetActive(true);
		uiLibrary.gameOverMessage.text = string.Empty;

		float time = Time.realtimeSinceStartup;

		while(Time.realtimeSinceStartup - time < 1) {
			yield return null;
		}

		uiLibrary.gameOverMessage.text = string.Empty;
		time = Time.realtimeSinceStartup;

		if(MainData.gameoverType == MainData.GameOverType.NotEnoughPopulation) {
			uiLibrary.gameOverMessage.text = "Not Enough Population";
		} else if(MainData.gameoverType == MainData.GameOverType.PlayerDamageTooMuch) {
			uiLibrary.gameOverMessage.text = "Too Much Friendly Fire";
		} else if(MainData.gameoverType == MainData.GameOverType.TooDepressive) {
			uiLibrary.gameOverMessage.text = "Too Much Depression";
		} else if(MainData.gameoverType == MainData.GameOverType.Obesity) {
			uiLibrary.gameOverMessage.text = "Heart Attack";
		}

		while(Time.realtimeSinceStartup - time < 3) {
			yield return null;
		}

		ao.allowSceneActivation = true;
	}

	void OnDestroy()
	{
		// Clears the ad request when the controller is destroyed.
		AdManager.clearAdRequest();
	}

	void OnDrawGizmos()
	{
		// Editor aid: marks where the screen centre meets the radius-68 sphere used by the
		// tutorial aim.
		Ray centerRay;
		if(SphereDetect.raycast(Camera.main.ViewportPointToRay( new Vector3(0.5f, 0.5f) ), Vector3.zero, 68f, out centerRay)) {
			Gizmos.DrawWireSphere(centerRay.origin, 1f);
		}
	}

	void OnGUI()
	{
		// Debug overlay showing all and innocent ball counts plus the 30-second friendly-damage
		// sum used by the end check, drawn at twice the scale.
		if(Debug.isDebugBuild) {
			int countryCount = CountryBall.list.Count;
			int innocentCount = CountryBall.getInnocentList().Count;
			float sin = 0f;
			foreach(TempData.PlayerDepression record in TempData.current.playerDepressRecord) {
				if(Time.time - record.time < 30) {
					sin += record.happiness;
				}
			}
			GUI.matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * 2f);
			GUI.Label(new Rect(0f, Screen.height - 150, Screen.width, 300f), "countrys:\t" + countryCount + "\t" + innocentCount + "\nsin:\t" + sin);
		}
	}

	public void setHealthUI(Transform target, float radius = 10f, bool isFriendly = false)
	{
		// Picks the enemy or friendly template, and sets target and radius before init.
		HealthUI source = (!isFriendly)? uiLibrary.healthEnemy : uiLibrary.healthFriend;
		HealthUI healthUI = GameObject.Instantiate<HealthUI>(source);
		healthUI.target = target;
		healthUI.radius = radius;
		healthUI.init();
	}


	// draw
	[Serializable]
	public class UILibrary {
		public Text score;
		public HappinessBar happinessBar;

		public UpperPanelTextBubble upperTextBubble;
		public GridLayoutGroup crisisIcons;
		public TutorialPanel tutorialPanel;
		public CountryOnEarthTextBubble countryTextBubbleSource;
		public PausePanel pausePanel;
		public GameObject testPanel;
		public Slider testDifficultySlider;
		public Text testDifficultyText;
		public Graphic losingAlertRed;
		public EventTrigger dragArea;

		public HealthUI healthEnemy;
		public HealthUI healthFriend;

		public GameObject gameOver;
		public Text gameOverMessage;
	}

	[Serializable]
	public class SourceLibrary {
		public CountryBall countryBall;
		public GameObject coin;
		public BottomWeaponButton weaponButton;
	}

	[Serializable]
	public class TutorLibrary {
		public GameObject buttonBlock;
		public LeadingPath leadingPath;
		public CrisisData tutorCrisis;

		public Graphic blackBlock1;
		public EarthObjectMarker arrow;
		public GameObject ring;
	}

	[Serializable]
	public class GameLibrary {
		public UpperPanelCountryBall leftBall;
		public UpperPanelCountryBall rightBall;
		public CrisisData[] crisises;
	}

	/// <summary>
	/// Tuning values; targetCountryNumber sets both the starting count and the respawn ceiling, and
	/// spawnPowerValue holds the base, divisor and lerp ends of the wave budget.
	/// </summary>
	[Serializable]
	public class Setting {
		public float HappinessRecover;
		public AnimationCurve learningCurve;
		public float regenerateTimer = 10f;
		public int targetCountryNumber = 72;
		public int lowEndingCountryNumber = 20;
		public int instantEndCountryNumber = 20;
		public int spawnDecoration = 30;
		public int spawnGadget = 60;
		public float nukeDepression = 0.05f;
		public float crisisTime = 10f;
		public float coinTime = 20f;
		public Vector4 spawnPowerValue = new Vector4(1f, 3f, 0.5f, 1f);
		public float littlePeriod = 4f;
		public float learningCurveDuration = 60f;
	}

	/// <summary>
	/// droneFlight and losingAlert are sources that Update starts, stops and sets the volume of
	/// directly.
	/// </summary>
	[Serializable]
	public class SoundLibrary {
		public AudioClip nukeSiren;
		public AudioSource droneFlight;
		public AudioClip musicNormal;
		public AudioClip musicUrgent;
		public AudioClip switchAttack;
		public AudioClip coins;
		public AudioClip music;
		public AudioSource losingAlert;
		public AudioClip failTap;
	}
}
