/*
 * Turns off vsync and sets the application's target frame rate to the framerate field whenever the
 * component is enabled, and again whenever the field is edited in the editor.
 */
using UnityEngine;

// ensures the game runs at 24fps (or other framerate if set) despite what platform we're on
public class ForceFramerate : MonoBehaviour
{

	public int framerate = 24;

    void OnEnable()
    {
        // Vsync must be off, since Unity ignores targetFrameRate while vSyncCount is non-zero.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = framerate;
    }

	void OnValidate(){
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = framerate;
	}
}
