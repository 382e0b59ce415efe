/*
 * Switches LocalisationManager to Language when the object wakes, unless editorOnly is set during
 * play. It switches again whenever the field changes in the editor outside play mode.
 */
using UnityEngine;

public class LocalisationBehaviour : MonoBehaviour {

    public bool editorOnly;
    public string Language = "en";

	void Awake() {

        if (editorOnly && Application.isPlaying)
        {
            return;
        }
        LocalisationManager.Instance.SwitchLanguage(Language);
	}

    void OnValidate()
    {
        if (Application.isPlaying)
        {
            return;
        }
        
        LocalisationManager.Instance.SwitchLanguage(Language);
    }
}
