/*
 * Settings screen that keeps its buttons, toggles and volume sliders in sync with MainData and
 * MusicSoundController. It also has actions for starting play, clearing saved data, switching test
 * mode and previewing an ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

    public Button buttonAxisBased;
    public Button buttonPointBased;
    public Button buttonTestMode;
    public Toggle tutorialToggle;
    public Toggle everyPlayToggle;

    public string scene;

    public Slider musicSlider;
    public Slider soundSlider;

	void Start () {


        // This toggle is inverted: on means the feature is disabled, and onEveryPlayToggle writes
        // the inverse back.
        everyPlayToggle.isOn = !MainData.everyPlayEnabled;

        tutorialToggle.isOn = MainData.skipTutor;

        // Initialised before its volumes are read into the sliders.
        MusicSoundController.init();

        updateButtons();

        // Set with false changes the value without firing onValueChanged. The listeners are added
        // afterwards, so the initial values are not written back.
        musicSlider.Set(MusicSoundController.musicVolume,false);
        soundSlider.Set(MusicSoundController.soundVolume, false);

        musicSlider.onValueChanged.AddListener(changeMusicVolume);
        soundSlider.onValueChanged.AddListener(changeSoundVolume);


	}


    void updateButtons()
    {
        // The selected control type's button is disabled, so only the other one can be clicked.
        buttonAxisBased.interactable = !(MainData.controlType == MainData.ControlType.AxisBased);
        buttonPointBased.interactable = !(MainData.controlType == MainData.ControlType.PointBased);
    
    }

    public void onAxisBasedTap()
    {
        MainData.controlType = MainData.ControlType.AxisBased;
        updateButtons();
    }
    public void onPointBasedTap()
    {
        MainData.controlType = MainData.ControlType.PointBased;
        updateButtons();
    }
    public void onTutorialToggle()
    {

        MainData.skipTutor = tutorialToggle.isOn;

    }
    public void onEveryPlayToggle()
    {
        MainData.everyPlayEnabled = !everyPlayToggle.isOn;

        print("set to: " + MainData.everyPlayEnabled);
    }
    public void onPlayTap()
    {
        SceneManager.LoadScene(scene);
    }

    public void onClearTap()
    {
        MainData.cleanPlayerPrefs();
        // Reloads build index 0 after the prefs are cleared.
        SceneManager.LoadScene(0);
    }

    public void onTestTap()
    {
        MainData.testMode = !MainData.testMode;
        // The label shows the state after the flip.
        buttonTestMode.GetComponentInChildren<Text>().text = "Test Mode\n" + (!MainData.testMode ? "Off" : "On");
    }

    /// <summary>
    /// The int is cast straight to GameOverType. A fresh TempData with a high score record is set
    /// up before the gameover scene loads.
    /// </summary>
    public void onEndingTest(int gameoverType)
    {

        MainData.gameoverType = (MainData.GameOverType)gameoverType;
        TempData.startNew();
        TempData.current.scoreRecord = 9999f;
        SceneManager.LoadScene("gameover");
    }


    public void changeMusicVolume(float volume)
    {
        MusicSoundController.musicVolume = volume;
    }

    public void changeSoundVolume(float volume)
    {
        MusicSoundController.soundVolume = volume;
    }
}
