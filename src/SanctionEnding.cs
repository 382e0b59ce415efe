/*
 * Plays the sanction ending in two camera shots, then calls showResult. startAnimation starts
 * doAnimation. doAnimation shows the first camera and hides both bubbles, loads the lines from
 * TextManager.endings, and sets the player's country if an avatar exists. Each line is shown in
 * the first bubble until a line that is exactly "[camera]". That line switches to the second
 * camera, and every later line goes into the second bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SanctionEnding : EndingBase
{
    public Camera camera1;
    public Camera camera2;
    
    public GameObject textBubble1;
    public GameObject textBubble2;

    public CountryBallBackground player;

    public override void startAnimation(GameOverController controller)
    {
        base.startAnimation(controller);
        StartCoroutine("doAnimation");
    }

    IEnumerator doAnimation()
    {
        textBubble1.SetActive(false);
        textBubble2.SetActive(false);

        camera1.gameObject.SetActive(true);
        camera2.gameObject.SetActive(false);

        yield return null;
        // The script is read one frame after the start, and it replaces any inspector value.
        script = TextManager.endings.GetList(scriptKey).ToArray();

        if (MainData.avatarCountry)
        {
            player.country = MainData.avatarCountry;
        }

        yield return new WaitForSeconds(1f);

        // The first bubble is shown before any text is written, so for a moment it shows whatever
        // text it already had.
        textBubble1.SetActive(true);

        int phase = 0;
        foreach (var item in script)
        {
            if (phase == 0)
            {
                // Only an exact match switches the shot. A line such as "[camera] " with a
                // trailing space is shown as dialogue.
                if (item == "[camera]")
                {
                    textBubble1.SetActive(false);
                    textBubble2.SetActive(true);

                    camera1.gameObject.SetActive(false);
                    camera2.gameObject.SetActive(true);

                    // Once phase is 1, it never goes back to 0. Any later "[camera]" line is shown
                    // as plain text in the second bubble.
                    phase = 1;
                }
                else
                {
                    MusicSoundController.playSound(controller.soundLibrary.talk);
                    textBubble1.GetComponentInChildren<Text>().text = item;
                    var time = Time.realtimeSinceStartup;
                    // The wait ends after 4 real-time seconds or on a click, and the extra frame
                    // after it keeps the click from also skipping the next line.
                    while (Time.realtimeSinceStartup - time < 4f && !Input.GetMouseButtonDown(0))
                    {
                        yield return null;
                    }
                    yield return null;
                }
            }
            else
            {
                MusicSoundController.playSound(controller.soundLibrary.talk);
                textBubble2.GetComponentInChildren<Text>().text = item;

                var time = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - time < 4f && !Input.GetMouseButtonDown(0))
                {
                    yield return null;
                }
                yield return null;
            }
        }

        // If the script has no "[camera]" line, the second bubble and the second camera are never
        // shown.
        controller.showResult();
    }
}
