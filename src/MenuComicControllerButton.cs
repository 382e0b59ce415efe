/*
 * Gives MenuComicController handles to one entry's icon, label, lock icon and Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuComicControllerButton : MonoBehaviour {

    public Image icon;
    public Text text;
    public GameObject lockIcon;

    public Button button{
        get{
            return GetComponent<Button>();
        }
    }

}
