/*
 * Binds a Text component to a key in the localisation table. On enable or an inspector change it
 * finds its Text if none is assigned, registers with LocalisationManager and writes the current
 * language's string. On destroy it unregisters.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach to any GameObject with a Text component, specify a textKey and the asset
/// will automatically be localised on awake.
/// </summary>
public class LocalisedText : MonoBehaviour
{

    #region Public Member Data

    // Public member data
    public UnityEngine.UI.Text text;
    public string textKey = string.Empty;

    #endregion // Public Member Data

    #region MonoBehaviour Methods

    protected void OnEnable() {
        // Refresh the registration
        this.refresh();        
    }
	
	protected void OnValidate() {
        // Refresh the registration
        this.refresh();
    }

    protected virtual void refresh() {
        // Ensure we've got a text component
        if (this.text == null) {
            // If the object has no Text component, the field stays null and SetText returns
            // without writing anything.
            this.text = GetComponent<Text>();
        }

        // Register this text with the LocalisationManager
        LocalisationManager.Instance.RegisterText(this);

        // Set our text, in case the language has changed since this
        // object's Start method was called
        LocalisationManager.Instance.SetText(this);
    }

    /// <summary>
    /// Unregistering keeps SwitchLanguage from writing to a destroyed component.
    /// </summary>
    protected void OnDestroy() {
        // Unregister this text from the LocalisationManager
        LocalisationManager.Instance.UnregisterText(this);
    }

    #endregion // MonoBehaviour Methods
}
