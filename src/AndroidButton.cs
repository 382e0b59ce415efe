/*
 * Fires this Button's onClick when Escape (Android back) or the Menu key goes down, each key gated
 * by its own flag.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class AndroidButton : MonoBehaviour {

	public bool backButton = false;
	public bool menuButton = false;

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape) && backButton)
		{
			GetComponent<Button>().onClick.Invoke();
		}

		if (Input.GetKeyDown(KeyCode.Menu) && menuButton)
		{
			GetComponent<Button>().onClick.Invoke();
		}


	}
}
