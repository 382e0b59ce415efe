/*
 * Basic tap weapon. A non-drag tap while active raycasts into the scene and deals 1 damage to any
 * IHittable on the Objects layer. Feedback is picked by type: 1 plays the country sound and counts
 * the tap, -1 (a coin) plays only the coin sound, and 0 places a ground effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapSystem : PlayerWeapon
{
    public GameObject tapEffect;
    public AudioClip tapCountry;
    public AudioClip tapGround;
    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData pointerData = baseEvent as PointerEventData;
        if (pointerData.dragging)
        {
            return;
        }

        if (_isActiviated)
        {
            RaycastHit hit;

            // 0 for a BG hit or no hit, 1 for an object, -1 for a coin.
            int type = 0;
            if (raycast(pointerData.pressPosition, out hit))
            {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Objects"))
                {
                    type = 1;
                    IHittable hittable = hit.collider.GetComponentInParent(typeof(IHittable)) as IHittable;
                    if (hittable != null)
                    {
                        hittable.damage(new DamageData
                        {
                            damage = 1f
                        });
                    }

                    if (hit.collider.GetComponentInParent<Coin>())
                    {
                        MusicSoundController.playSound(GameController.instance.soundLibrary.coins);
                        type = -1;
                    }
                }
            }

            switch (type)
            {
                case 1:
                    MusicSoundController.playSound(tapCountry);
                    TempData.current.tapRecord++;
                    break;
                case 0:
                    // Re-cast against BG only; since the first ray already included BG, the effect
                    // appears only where BG was hit.
                    if(raycastGround(pointerData.pressPosition ,out hit))
                    {
                        GameObject go = createTapEffect(tapEffect, hit);
                        MusicSoundController.playSound(tapGround);
                    }
                    break;
            }
        }
    }
}
