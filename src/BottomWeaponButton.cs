/*
 * A weapon button that each frame shades a dark overlay over the share of the weapon's progress
 * still unfinished, lowers its icon and swaps to the on sprites while the weapon is active, and on
 * click plays a sound and asks the game controller to switch to its weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BottomWeaponButton : Button
{
	public PlayerWeapon target;

	public Image image1;
	public Image buttonBase;
	public Image buttonDark;

	public Sprite spriteOff;
	public Sprite spriteOn;
	public AudioClip clickSound;

	Vector3 imagePos;

	protected override void OnEnable()
	{
		base.OnEnable();
		// The icon's resting position is taken on each enable and is the base for the 5-unit press
		// offset.
		imagePos = image1.transform.localPosition;

		image1.sprite = target.icon;
	}

	void Update()
	{
		float p = target.getProgress();
		if(p >= 1) {
			buttonDark.enabled = false;
		}else{
			buttonDark.enabled = true;
			// The overlay covers what remains: progress 0.25 gives fillAmount 0.75.
			buttonDark.fillAmount = 1-p;
		}
		image1.transform.localPosition = imagePos+new Vector3(0,(target.isActiviated() ? -5 : 0),0);
		buttonDark.sprite = buttonBase.sprite = (target.isActiviated() ? spriteOn : spriteOff);
	}
	public override void OnPointerClick(PointerEventData eventData)
	{
		
		if (!IsInteractable())
			return;

		MusicSoundController.playSound(clickSound);
		GameController.instance.switchWeapon(target);
	}
}
