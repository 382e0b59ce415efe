/*
 * Plays a scripted two-speaker dialogue for the burn ending, then hands control back to the
 * GameOverController. startAnimation stores the controller through EndingBase and starts the
 * doAnimation coroutine. That coroutine loads the lines from TextManager.endings by scriptKey and
 * adds knotMaterial to the player's renderer. It then walks the lines in order: lines tagged "[a]"
 * or "[b]" go into one of two bubbles, and "[fade]" fades out the overlay image. Finally it calls
 * showResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BurnEnding : EndingBase
{
    public Camera camera;
    public Image fade;
    public GameObject textBubble1;
    public GameObject textBubble2;

    public CountryBallBackground player;
    
    public Material knotMaterial;

    // Use this for initialization
    void Start()
    {
    }

    public override void startAnimation(GameOverController controller)
    {
        base.startAnimation(controller);
        // The coroutine is started by its name as a string, so renaming doAnimation without
        // changing this string stops the ending from running.
        StartCoroutine("doAnimation");
    }

    IEnumerator doAnimation()
    {
        textBubble1.SetActive(false);
        textBubble2.SetActive(false);
        yield return null;
        script = TextManager.endings.GetList(scriptKey).ToArray();
        
        if (MainData.avatarCountry)
        {
            player.setCountry(MainData.avatarCountry);
        }

        yield return null;
        var mats = new List<Material>();
        // Copies the current material array and appends knotMaterial as an extra entry, because
        // the sharedMaterials array must be assigned back as a whole.
        mats.AddRange(player.renderer.sharedMaterials);
        mats.Add(knotMaterial);
        player.renderer.sharedMaterials = mats.ToArray();
        yield return new WaitForSeconds(1f);

        // A line with none of the three tags is skipped without any wait.
        foreach (var item in script)
        {
            if (item.StartsWith("[a]"))
            {
                MusicSoundController.playSound(controller.soundLibrary.talk);
                textBubble1.SetActive(true);
                textBubble2.SetActive(false);
                textBubble1.GetComponentInChildren<Text>().text = item.Replace("[a]", string.Empty);

                var time = Time.realtimeSinceStartup;
                // Each line stays up for 4 seconds of real time, which ignores Time.timeScale, or
                // until a click in that time.
                while (Time.realtimeSinceStartup - time < 4f && !Input.GetMouseButtonDown(0))
                {
                    yield return null;
                }
                // The extra frame lets the click that ended the wait pass, so it does not also
                // skip the next line.
                yield return null;
            }
            else if (item.StartsWith("[b]"))
            {
                MusicSoundController.playSound(controller.soundLibrary.talk);
                textBubble1.SetActive(false);
                textBubble2.SetActive(true);
                textBubble2.GetComponentInChildren<Text>().text = item.Replace("[b]", string.Empty);

                var time = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - time < 4f && !Input.GetMouseButtonDown(0))
                {
                    yield return null;
                }
                yield return null;
            }
            else if (item.StartsWith("[fade]"))
            {
                textBubble1.SetActive(false);
                textBubble2.SetActive(false);
                // The third argument makes the 2-second fade ignore timeScale, but the
                // WaitForSeconds after it uses scaled time.
                fade.CrossFadeAlpha(0f, 2f, true);
                yield return new WaitForSeconds(2f);
                fade.gameObject.SetActive(false);
                yield return new WaitForSeconds(1f);
            }
        }

        textBubble1.SetActive(false);
        textBubble2.SetActive(false);
        controller.showResult();
    }
}
