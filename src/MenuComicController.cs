/*
 * Builds the extras menu of comic, movie and music buttons and handles what each one opens. Comics
 * unlock once their crisis tutor has been shown, movies once their key is in contentUnlockedList,
 * and music is always open. A comic button opens comicPanel to page through the crisis's
 * instruction images and routes the menu's back action to close it. A movie button sets MainData
 * preview flags and a fallback that re-enables the hidden menu objects, then loads the opening or
 * gameover scene additively.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MenuComicController : MonoBehaviour
{

    [Serializable]
    public class ComicData
    {
        public string title;
        public CrisisData crisis;
    }

    [Serializable]
    public class AnimationData
    {
        public string title;
        public MainData.GameOverType gameover;
    }

    [Serializable]
    public class MusicData
    {
        public string title;
        public AudioClip clip;
    }


    public RectTransform comicRoot;
    public RectTransform animationRoot;

    public ComicData[] comics;
    public AnimationData[] animations;
    public MusicData[] musics;

    public Button buttonSource;
    public RectTransform buttonRoot;


    public MenuComicControllerButton menubuttonSource;



    public GameObject comicPanel;

    /// <summary>
    /// The comic being viewed and the index into its images, both set by the comic button before
    /// updateDisplay runs.
    /// </summary>
    CrisisData current;
    int currentImage;

    public Image image;

    public GameObject[] disableObjects;



    public MainMenuController menu;

    public bool unlockAllForTest;

    public Sprite movieIcon;
    public Sprite comicIcon;
    public Sprite musicIcon;

    void Start()
    {
        // Debug.isDebugBuild is false in release builds, so there the flag has no effect.
        var unLocked = unlockAllForTest && Debug.isDebugBuild;

        foreach (var data in comics)
        {
            // Each lambda captures this iteration's entry.
            var d = data;
            if (unLocked || MainData.didShowTutor(d.crisis.name))
            {

                AddButton(comicIcon, d.crisis.instructionData.title,
                    () =>
                    {
                        current = d.crisis;
                        currentImage = 0;
                        comicPanel.SetActive(true);
                        menu.onBackTapHandle = onBackTapComic;
                        updateDisplay();
                    });
            }
            else
            {
                // Without a tap action, AddButton leaves a visible but disabled entry with its
                // lock icon.
                AddButton(comicIcon, d.crisis.instructionData.title);

            }

        }
    
        foreach (var data in animations)
        {
            var d = data;

            // Unknown maps to the key "opening", and every other value uses its enum name as the
            // unlock key.
            string type = d.gameover == MainData.GameOverType.Unknown ? "opening" : d.gameover.ToString();
            if (unLocked || MainData.contentUnlockedList.Contains(type))
            {
                AddButton(movieIcon, d.title,
                    () =>
                    {

                        if (d.gameover == MainData.GameOverType.Unknown)
                        {
                            MainData.gameoverPreview = true;
                            // Stored in MainData for other code to call; when called, it clears
                            // itself and shows the menu objects that loadScene hid.
                            MainData.gameoverPreviewFallback = () =>
                            {
                                MainData.gameoverPreviewFallback = null;
                                foreach (var g in disableObjects)
                                {
                                    g.SetActive(true);
                                }

                            };
                            MainData.openingPlayed = false;

                            StartCoroutine(loadScene("opening"));
                        }
                        else
                        {
                            MainData.gameoverPreview = true;
                            MainData.gameoverType = d.gameover;
                            MainData.gameoverPreviewFallback = () =>
                            {
                                MainData.gameoverPreviewFallback = null;
                                foreach (var g in disableObjects)
                                {
                                    g.SetActive(true);
                                }

                                // Only the gameover preview restarts the menu music when it
                                // returns.
                                MusicSoundController.playMusic(menu.music);

                            };
                            StartCoroutine(loadScene("gameover"));

                        }




                    });
            }
            else
            {

                AddButton(movieIcon, d.title);
            }

        }

        foreach (var data in musics)
        {
            var mu = data;

            AddButton(musicIcon, mu.title,
                () =>
                {
                    MusicSoundController.playMusic(mu.clip);
                });
        }
    }

    /// <summary>
    /// A null onTap produces a locked, non-interactable entry. Otherwise the button calls onTap and
    /// the lock icon is hidden.
    /// </summary>
    void AddButton(Sprite icon,  string title, Action onTap = null){

        var obj = Instantiate(menubuttonSource);

        obj.transform.SetParent(buttonRoot);
        // Local values are reset after SetParent so the layout under buttonRoot places the entry.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        obj.icon.sprite = icon;
        obj.text.text = title;


        if (onTap != null)
        {
            obj.button.onClick.AddListener(() =>
            {
                onTap();
            });

            obj.lockIcon.SetActive(false);
        }
        else{
            obj.button.interactable = false;
        }

    }

    /// <summary>
    /// Installed as menu.onBackTapHandle while a comic is open, so back closes the panel.
    /// </summary>
    void onBackTapComic()
    {
        onExitTap();   
        }


        /// <summary>
        /// The additive load keeps the menu scene alive. The menu objects are hidden one frame
        /// after the load call.
        /// </summary>
        IEnumerator loadScene(string scene)
        {
            print(scene);
            SceneManager.LoadScene(scene, LoadSceneMode.Additive);

            yield return null;

            foreach (var g in disableObjects)
            {
                g.SetActive(false);
            }
        }


    public void updateDisplay()
    {
        // An empty image set shows no sprite. Otherwise currentImage must be in range, which the
        // open (reset to 0) and the paging methods keep.
        if (current.instructionData.images.Length == 0)
        {
            image.sprite = null;
        }
        else
        {
            image.sprite = current.instructionData.images[currentImage];
        }
    }

    public void onLastTap()
    {
        if (currentImage > 0)
        {
            currentImage--;
        }

        updateDisplay();
    }

    public void onNextTap()
    {
        // With 3 images the index stops at 2.
        if (currentImage < current.instructionData.images.Length - 1)
        {
            currentImage++;
        }

        updateDisplay();
    }

    public void onExitTap()
    {
        comicPanel.SetActive(false);
        // Removes the back handler that was installed when the comic opened.
        menu.onBackTapHandle = null;
    }
}
