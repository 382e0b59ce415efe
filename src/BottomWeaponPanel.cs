/*
 * Keeps four weapon buttons and can show one as pressed or released by giving it the on or off
 * sprite and lowering its first child by pressOffset.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomWeaponPanel : MonoBehaviour {
	public Button buttonTap;
	public Button buttonDrone;
	public Button buttonMinigun;
	public Button buttonNuke;

	public Sprite spriteOff;
	public Sprite spriteOn;
	public float pressOffset = 8;

	// Use this for initialization
	void Start () {
		updateDisplay ();
	}

	public void updateDisplay()
	{
		
	}
	void updateButton(Button btn,bool isOn)
	{
		btn.GetComponent<Image>().sprite = (isOn ? spriteOn : spriteOff);
		// A 40-high button that is on puts the child at y = 40/2 - 8 = 12, and when off at 20.
		btn.transform.GetChild(0).localPosition = new Vector3(0,btn.GetComponent<RectTransform>().rect.height/2-(isOn ? pressOffset : 0),0);
	}

	public void tapButton(int type)
	{
		updateDisplay ();
	}
}
