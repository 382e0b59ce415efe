/*
 * Weapon that launches a nuclear missile at a tapped ground point, then blocks further launches
 * for coolDownDuration seconds. Taps that are part of a drag are ignored, and taps during the
 * cool-down play a fail sound. A successful tap may show a speech line, then spawns the missile
 * and tap effect and plays the siren.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class NuclearSystem : PlayerWeapon
{
    public GameObject tapEffect;
    public NuclearMissile missileSource;
    public AudioClip nukeSiren;

    public float coolDownDuration = 1;
    /// <summary>
    /// Seconds left before the next launch, counted down in Update.
    /// </summary>
    float coolDown = 0;

    public override void activite()
    {
        base.activite();
        // Replaces the idle animations set by the base class with the key-up ones.
        GameController.instance.gameLibrary.leftBall.doKeyUpAnimation();
        GameController.instance.gameLibrary.rightBall.doKeyUpAnimation();


    }

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData pointerData = baseEvent as PointerEventData;
        if (pointerData.dragging)
        {
            return;
        }

        // Example with coolDownDuration 1 and 0.25 seconds left: progress is 0.75, so the tap
        // fails.
        if (getProgress() < 1)
        {
            MusicSoundController.playSound(GameController.instance.soundLibrary.failTap);
            return;
        }
        RaycastHit hit;
        // Only the BG layer is tested, so objects in front do not block a launch.
        if (raycastGround(pointerData.pressPosition, out hit))
        {
            // Uses the same speech choice as the minigun: 60 percent from united_state_america,
            // otherwise common plus the avatar country's lines; skipped while the bubble is busy.
            if (!GameController.instance.uiLibrary.upperTextBubble.isShowingText())
            {
                if (Random.value < 0.6f)
                {
                    List<string> texts = TextManager.GetList(name, "united_state_america" );
                    GameController.instance.uiLibrary.upperTextBubble.showText(texts[Random.Range(0, texts.Count)]);
                }

                else
                {
                    List<string> texts = TextManager.GetList(name, "common");

                    List<string> textsTempSource = TextManager.GetList(name, MainData.avatarCountry.name);
                    if (textsTempSource != null)
                        texts.AddRange(textsTempSource);
                    GameController.instance.uiLibrary.upperTextBubble.showText(texts[Random.Range(0, texts.Count)], true);
                }
            }



            TempData.current.nukeRecord++;
            coolDown = coolDownDuration;
            NuclearMissile m = Instantiate(missileSource);
            // The missile derives its arc from the main camera's orientation.
            m.init(Camera.main.transform, hit.point);
            MusicSoundController.playSound(nukeSiren);

            GameController.instance.gameLibrary.leftBall.doKeyDownAnimation();
            GameController.instance.gameLibrary.rightBall.doKeyDownAnimation();

            GameObject go = createTapEffect(tapEffect, hit);
        }
    }

    public override float getProgress()
    {
        // coolDown can end slightly below zero, so progress may read a little above 1.
        return 1 - coolDown / coolDownDuration;
    }

    private void Update()
    {
        if (coolDown > 0)
        {
            coolDown -= Time.deltaTime;
        }
    }
}
