/*
 * Plays the obesity ending as a dialogue between three country balls across two camera and canvas
 * setups, then calls showResult. Awake sets up the scene: the first camera and canvas are on,
 * every bubble is hidden, the avatar has the sad face, and the black overlay is off.
 * startAnimation starts doAnimation. doAnimation reads tagged lines from TextManager.endings, and
 * a "[camera]" line switches to the second setup by changing phase from 0 to 1. Update scrolls the
 * heartBeat textures every frame, separately from the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObesityEnding : EndingBase
{
    public CountryBallBackground countryUS;
    public CountryBallBackground countrySwiss;
    public CountryBallBackground countryAvatar;

    public Camera camera1;
    public Canvas canvas1;
    public GameObject text1BubbleUS;
    public GameObject text1BubbleSwiss;
    public GameObject text1BubbleAvatar;

    public Camera camera2;
    public Canvas canvas2;
    public GameObject text2BubbleSwiss;
    public GameObject text2BubbleAvatar;

    public Texture2D faceSad;
    public Texture2D faceWorry;

    public Renderer[] heartBeat;

    public GameObject black;

    void Awake()
    {
        if (MainData.avatarCountry)
        {
            // The avatar is replaced only when MainData.avatarCountry is set. Otherwise the
            // country assigned in the scene stays.
            countryAvatar.country = MainData.avatarCountry;
        }

        camera1.gameObject.SetActive(true);
        canvas1.gameObject.SetActive(true);
        text1BubbleUS.gameObject.SetActive(false);
        text1BubbleSwiss.gameObject.SetActive(false);
        text1BubbleAvatar.gameObject.SetActive(false);

        camera2.gameObject.SetActive(false);
        canvas2.gameObject.SetActive(false);
        text2BubbleSwiss.gameObject.SetActive(false);
        text2BubbleAvatar.gameObject.SetActive(false);

        countryAvatar.setFace(faceSad);
        countryAvatar.setDefaultFace(faceSad);

        black.SetActive(false);
    }

    public override void startAnimation(GameOverController controller)
    {
        base.startAnimation(controller);
        StartCoroutine("doAnimation");
    }

    IEnumerator doAnimation()
    {
        yield return null;
        // The script is loaded one frame after the coroutine starts, and it overwrites any script
        // array set in the inspector.
        script = TextManager.endings.GetList(scriptKey).ToArray();

        yield return new WaitForSeconds(2f);

        // phase is 0 before the first "[camera]" line and 1 afterwards. It chooses which scene's
        // avatar or Swiss bubble gets the text.
        int phase = 0;
        foreach (var item in script)
        {
            // Only spoken lines set this to true. "[camera]" lines and untagged lines go on
            // without waiting for input.
            bool interactable = false;

            // All five bubbles are hidden before each line, so at most one bubble is visible at a
            // time.
            text1BubbleUS.gameObject.SetActive(false);
            text1BubbleSwiss.gameObject.SetActive(false);
            text1BubbleAvatar.gameObject.SetActive(false);
            text2BubbleSwiss.gameObject.SetActive(false);
            text2BubbleAvatar.gameObject.SetActive(false);

            if (item.StartsWith("[av]"))
            {
                MusicSoundController.playSound(controller.soundLibrary.talk);
                var text = item.Replace("[av]", string.Empty);
                // For example, "[av]Hi" before any "[camera]" line shows "Hi" in
                // text1BubbleAvatar, and after a "[camera]" line it shows in text2BubbleAvatar.
                var node = phase == 0 ? text1BubbleAvatar : text2BubbleAvatar;
                node.SetActive(true);
                node.GetComponentInChildren<Text>().text = text;
                interactable = true;
            }
            else if (item.StartsWith("[us]"))
            {
                MusicSoundController.playSound(controller.soundLibrary.talk);
                var text = item.Replace("[us]", string.Empty);
                // The US speaker has only a scene-one bubble, so phase does not change which node
                // it uses.
                var node = text1BubbleUS;
                node.SetActive(true);
                node.GetComponentInChildren<Text>().text = text;
                interactable = true;
            }
            else if (item.StartsWith("[sw]"))
            {
                MusicSoundController.playSound(controller.soundLibrary.talk);
                var text = item.Replace("[sw]", string.Empty);
                var node = phase == 0 ? text1BubbleSwiss : text2BubbleSwiss;
                node.SetActive(true);
                node.GetComponentInChildren<Text>().text = text;
                interactable = true;
            }
            else if (item.StartsWith("[camera]"))
            {
                camera1.gameObject.SetActive(false);
                canvas1.gameObject.SetActive(false);

                camera2.gameObject.SetActive(true);
                canvas2.gameObject.SetActive(true);

                // After the first "[camera]" line, phase stays 1 even if more "[camera]" lines
                // follow.
                phase = 1;

                yield return new WaitForSeconds(1f);

                // The face changes one second after the camera switch. It also becomes the default
                // face, so the worried face stays.
                countryAvatar.setFace(faceWorry);
                countryAvatar.setDefaultFace(faceWorry);

                yield return new WaitForSeconds(1f);
            }

            if (interactable)
            {
                var time = Time.realtimeSinceStartup;
                // The wait uses real time: up to 4 seconds, or until a click.
                while (Time.realtimeSinceStartup - time < 4f && !Input.GetMouseButtonDown(0))
                {
                    yield return null;
                }
            }

            // This frame is also skipped after a click, so the same mouse press is not read again
            // by the next line's wait.
            yield return null;
        }

        text2BubbleSwiss.gameObject.SetActive(false);
        text2BubbleAvatar.gameObject.SetActive(false);
        // The black overlay is shown before showResult and stays on.
        black.SetActive(true);
        controller.showResult();
    }

    void Update()
    {
        foreach (var renderer in heartBeat)
        {
            // Reading renderer.material gives each renderer its own material instance. The X
            // offset grows by the frame time, so the texture scrolls by one texture width per
            // scaled second.
            var offset = renderer.material.mainTextureOffset;
            offset.x += Time.deltaTime;
            renderer.material.mainTextureOffset = offset;
        }
    }
}
