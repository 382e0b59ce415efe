/*
 * Weapon that launches a drone at the tapped ground point once its cooldown has run down. A drag
 * is ignored and a tap during cooldown plays a fail sound. A launch resets the cooldown, spawns
 * the drone and tap effect, and shows a random line if the upper bubble is idle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class DroneSystem : PlayerWeapon
{
	public GameObject tapEffect;
	float coolDown;
	public float coolDownDuration = 1f;

	public Drone droneSource;

	public override void activite ()
	{
		base.activite ();
		GameController.instance.gameLibrary.leftBall.doIdleAnimation ();
		GameController.instance.gameLibrary.rightBall.doRemotePickAnimation ();
	}

	public override void onEarthTap (BaseEventData baseEvent)
	{
		PointerEventData pointerEvent = baseEvent as PointerEventData;
		if (pointerEvent.dragging){
			return;
		}
		if (getProgress () < 1f) {
			MusicSoundController.playSound (GameController.instance.soundLibrary.failTap);
			return;
		}
		RaycastHit hit;
		// Uses the press position, where the touch began. A tap that misses the ground leaves the
		// cooldown untouched.
		if (raycastGround (pointerEvent.pressPosition, out hit)) {
			TempData.current.droneRecord++;
			coolDown = coolDownDuration;
			var drone = Instantiate (droneSource);
			drone.init (Camera.main.transform, hit.point);
			var effect = createTapEffect (tapEffect, hit);
			if (GameController.instance.uiLibrary.upperTextBubble.isShowingText ()) {

			} else {
				// 40% of launches show a line from one list on the left bubble. The rest pick from
				// the common list plus the avatar country's list, shown on the right.
				if (UnityEngine.Random.value < 0.4f) {
					var usOps = TextManager.GetList (name, "united_state_america");
					GameController.instance.uiLibrary.upperTextBubble.showText (usOps [UnityEngine.Random.Range (0, usOps.Count)], false);
				} else {
					var ops = TextManager.GetList (name, "common");
					var countryOps = TextManager.GetList (name, MainData.avatarCountry.name);
					if (countryOps != null) {
						ops.AddRange (countryOps);
					}
					GameController.instance.uiLibrary.upperTextBubble.showText (ops [UnityEngine.Random.Range (0, ops.Count)], true);	
				}
			}
		}
	}

	public override float getProgress ()
	{
		// Rises from 0 right after a launch to 1 when coolDown reaches zero; for example, it is
		// 0.5 after half a second with a one-second cooldown. It can pass 1 slightly, because
		// coolDown can step below zero.
		return 1f - coolDown / coolDownDuration;
	}

	void Update ()
	{
		if (coolDown > 0f) {
			coolDown -= Time.deltaTime;
		}
	}
}
