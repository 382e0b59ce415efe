/*
 * McFreedom is a placed restaurant that can be damaged. It raises happiness every frame and, every
 * few seconds, hands a random food item to a random innocent ball. McFreedomSystem is the weapon
 * that places it, and only one can stand at a time. While one stands, the system adds happiness,
 * keeps a drink on the table and grows the avatar's obesity, which drives a shader value and the
 * avatar's scale. Holding full obesity for dyingTime seconds ends the game; once the restaurant is
 * destroyed, obesity drains and the cooldown runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

public class McFreedom : MonoBehaviour, IHittable
{
	float hp;
	public int hpMax = 20;
	public float happinessPerSecond;

	public ObjectData[] foodList;
	public float foodAddPeriod = 5f;
	float foodAddTime;

	/// <summary>
	/// The restaurant is destroyed only when hp drops below zero, so with hpMax 20 and 1 damage per
	/// hit it takes 21 hits. The smoke spawns 4 units along the restaurant's up axis.
	/// </summary>
	public void damage (DamageData damageData)
	{
		FlashEffect.create (gameObject, 0.5f);
		hp -= damageData.damage;
		if (hp < 0f) {
			Instantiate (Resources.Load ("Prefabs/Smoke"), transform.position + transform.up * 4f, Quaternion.identity);
			Destroy (gameObject);
		}
	}

	void Start ()
	{
		GameController.instance.setHealthUI (transform, 25f, true);

		transform.localScale = Vector3.zero;
		transform.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBack);

		hp = hpMax;
	}

	void Update ()
	{
		// Happiness is clamped to 0..1 each frame. At 0.1 per second it goes from 0.5 to 0.6 in
		// one second.
		GameController.instance.happiness = Mathf.Clamp01 (GameController.instance.happiness + happinessPerSecond * Time.deltaTime);

		foodAddTime += Time.deltaTime;
		// Resetting to zero drops any time past the period. If no innocent ball exists, the tick
		// passes with no food given.
		if (foodAddTime > foodAddPeriod) {
			foodAddTime = 0f;
			var list = CountryBall.getInnocentList ();
			if (list.Count > 0) {
				var ball = list [UnityEngine.Random.Range (0, list.Count)];
				TempData.current.mcFreedomRecord++;
				ball.setObject (foodList [UnityEngine.Random.Range (0, foodList.Length)]);
			}
		}
	}

	public float getHealthRate ()
	{
		return hp / hpMax;
	}
}

public class McFreedomSystem : PlayerWeapon
{
	public McFreedom restaurantSource;
	McFreedom restaurant;

	public Shader obesityShader;
	Material obesityMaterial;

	public AudioClip tapSound;

	public GameObject drinkUS;
	public Vector3 drinkUSpos;
	public Vector3 drinkUSRot;
	public string drinkUSParent;

	GameObject currentDrink;

	float coolDown;
	public float coolDownDuration = 15f;

	Transform parent;
	Transform table;
	Vector3 tableOriPos;

	CountryBallBase usBall;

	public float obesityGainTime = 60f;
	public float obesityLoseTime = 30f;
	float obesity;

	[Range(0f, 1f)]
	public float happinessPerSecond = 0.1f;

	public float dyingTime = 3f;
	float dyingTimer;

	public string[] speech = new string[]{ "You're lovin' it!", "We do freedom right!" };
	public string[] speechFail = new string[]{ "One McFreedom Only" };

	void Start ()
	{
		// Requires a scene object with the configured name that holds a child named table and a
		// CountryBallBase below it.
		parent = GameObject.Find (drinkUSParent).transform;
		table = parent.Find ("table");
		tableOriPos = table.localPosition;
		usBall = parent.GetComponentInChildren<CountryBallBase> ();
		var renderer = usBall.GetComponentInChildren<SkinnedMeshRenderer> ();
		// Builds a separate material on the obesity shader, copying the properties of the first
		// shared material, so _Obesity changes only this renderer.
		obesityMaterial = new Material (obesityShader);
		obesityMaterial.CopyPropertiesFromMaterial (renderer.sharedMaterials [0]);
		renderer.material = obesityMaterial;
	}

	public override void onEarthTap (BaseEventData baseEvent)
	{
		PointerEventData pointerEvent = baseEvent as PointerEventData;
		if (pointerEvent.dragging){
			return;
		}
		if (!restaurant && getProgress() < 1f) {
			MusicSoundController.playSound (GameController.instance.soundLibrary.failTap);
			return;
		}
		// While a restaurant stands, a tap only shows a refusal line and places nothing.
		if (restaurant) {
			GameController.instance.uiLibrary.upperTextBubble.showText (speechFail [UnityEngine.Random.Range (0, speechFail.Length)], false);
			return;
		}
		if (UnityEngine.Random.value < 0.6f) {
			print ("a");
			var usOps = TextManager.GetList (data.name, "united_state_america");
			GameController.instance.uiLibrary.upperTextBubble.showText (usOps [UnityEngine.Random.Range (0, usOps.Count)], false);
		} else {
			print ("b");
			var ops = TextManager.GetList (data.name, "common");
			var countryOps = TextManager.GetList (data.name, MainData.avatarCountry.name);
			if (countryOps != null) {
				ops.AddRange (countryOps);
			}
			GameController.instance.uiLibrary.upperTextBubble.showText (ops [UnityEngine.Random.Range (0, ops.Count)], true);	
		}

		RaycastHit hit;
		if (raycastGround (pointerEvent.pressPosition, out hit)) {

			MusicSoundController.playSound (tapSound);

			// createTapEffect's result must carry a McFreedom component; its presence is what
			// blocks further placements.
			restaurant = createTapEffect (restaurantSource.gameObject, hit).GetComponent<McFreedom> ();
			coolDown = coolDownDuration;
			currentDrink = Instantiate (drinkUS);
			currentDrink.transform.SetParent (table);
			currentDrink.transform.localPosition = drinkUSpos;
			currentDrink.transform.localEulerAngles = drinkUSRot;
			// GetComponentsInChildren includes the drink's root, so every part takes the parent's
			// layer.
			foreach (var part in currentDrink.GetComponentsInChildren<Transform>()) {
				part.gameObject.layer = parent.gameObject.layer;
			}
		}
	}

	void Update ()
	{
		if (restaurant) {
			// Happiness is not clamped here; McFreedom.Update clamps it while the restaurant
			// exists.
			GameController.instance.happiness += happinessPerSecond * Time.deltaTime;
		} else {
			if (currentDrink) {
				Destroy (currentDrink);
			}
			// The cooldown counts down only while no restaurant stands.
			if (coolDown > 0f) {
				coolDown -= Time.deltaTime;
			}
		}

		if (restaurant) {
			// MoveTowards steps by deltaTime over the full-range time. Going from 0 to 1 takes
			// obesityGainTime seconds (60 by default), and going back from 1 to 0 takes
			// obesityLoseTime (30).
			obesity = Mathf.MoveTowards (obesity, 1f, Time.deltaTime / obesityGainTime);
		} else {
			obesity = Mathf.MoveTowards (obesity, 0f, Time.deltaTime / obesityLoseTime);
		}

		obesityMaterial.SetFloat ("_Obesity", obesity * 5.6f);
		// The avatar grows by up to 30%; at obesity 0.5 the scale is 1.15.
		usBall.transform.localScale = Vector3.one * (1f + obesity * 0.3f);

		// dyingTimer counts only unbroken time at full obesity, and any drop below 1 resets it.
		// While the avatar is at full obesity, random jitter of up to 0.1 per axis is added to its
		// scale.
		if (obesity >= 1f) {
			dyingTimer += Time.deltaTime;
			if (dyingTimer > dyingTime) {
				MainData.gameoverType = MainData.GameOverType.Obesity;
				GameController.instance.goGameOver ();
			}
			usBall.transform.localScale += new Vector3 (UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value) * 0.1f;
		} else {
			dyingTimer = 0f;
		}

		// Moves the table away from the parent's origin by the same factor as the avatar's scale.
		table.localPosition = tableOriPos * (1f + obesity * 0.3f);
	}

	public override float getProgress ()
	{
		return 1f - coolDown / coolDownDuration;
	}
}
