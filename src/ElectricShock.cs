/*
 * Weapon that, on a tap after its cooldown, shocks every hittable object within a radius of the
 * tapped point. The cooldown, sound and speech line happen before the raycast, so a tap that hits
 * nothing still uses the charge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ElectricShock : PlayerWeapon
{
	public GameObject tapEffect;
	public AudioClip tapSound;
	float coolDown;
	public float coolDownDuration = 1f;

	public float radius = 10f;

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
		MusicSoundController.playSound (tapSound);
		coolDown = coolDownDuration;
		// Unlike the drone weapon, this shows a line even if the bubble is already busy, replacing
		// the current text.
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

		RaycastHit hit;
		if (raycast (pointerEvent.pressPosition, out hit)) {
			var effect = createTapEffect (tapEffect, hit);
			var colliders = Physics.OverlapSphere (hit.point, radius);
			foreach (var collider in colliders) {
				// Each collider is checked on its own. An object with three colliders inside the
				// sphere takes three hits of 1 damage and adds three to the record.
				var hittable = (IHittable)collider.GetComponentInParent (typeof(IHittable));
				if (hittable != null) {
					TempData.current.taserRecord++;
					hittable.damage (new DamageData {
						damage = 1f,
						type = DamageData.DamageType.Electric,
					});
				}
			}
		}
	}

	public override float getProgress ()
	{
		// Goes from 0 right after a shock to 1 once coolDown has run out.
		return 1f - coolDown / coolDownDuration;
	}

	void Update ()
	{
		if (coolDown > 0f) {
			coolDown -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Draws the shock radius in the editor only when not playing, and only around the tap effect
	/// object if it is active.
	/// </summary>
	void OnDrawGizmos ()
	{
		if (Application.isPlaying) {
			return;
		}
		if (tapEffect.activeSelf) {
			Gizmos.DrawWireSphere (tapEffect.transform.position, radius);
		}
	}
}
