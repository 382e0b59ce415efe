/*
 * Plays the vault ending: it sets the player's country, moves the camera linearly between two
 * points, and shows script lines one after another in a single text field. startAnimation starts
 * doAnimation. doAnimation first starts the camera and door tweens. It then splits duration evenly
 * across the lines before it calls showResult. OnDrawGizmos draws the camera path and the door's
 * offset in the editor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VaultEnding : EndingBase
{
    public Camera camera;
    public Text textField;

    public CountryBallBackground player;

    public Vector3 cameraPos1;
    public Vector3 cameraPos2;

    public Transform door;
    public float doorStartX;

    public float duration = 10f;

    public float doorMoveTime = 1f;
    public float doorMoveDuration = 1f;

    public override void startAnimation(GameOverController controller)
    {
        base.startAnimation(controller);
        StartCoroutine("doAnimation");
    }

    IEnumerator doAnimation()
    {
        textField.text = string.Empty;
        yield return null;
        script = TextManager.endings.GetList(scriptKey).ToArray();
        
        if (MainData.avatarCountry)
        {
            player.country = MainData.avatarCountry;
        }
        
        camera.transform.position = cameraPos1;
        camera.transform.DOMove(cameraPos2, duration).SetEase(Ease.Linear).OnComplete(() =>
        {
        });

        // The bounds are in world space and are read before the door is moved. They size both the
        // roll and the final slide along Z.
        Bounds doorBounds = door.GetComponent<MeshRenderer>().bounds;

        var doorOrgPos = door.position;

        door.position = door.position + new Vector3(doorStartX, 0, 0);
        // The door starts doorStartX to the side and slides back to its scene position after
        // doorMoveTime, over doorMoveDuration.
        door.DOMove(doorOrgPos, doorMoveDuration).SetDelay(doorMoveTime).SetEase(Ease.Linear);

        // This is the roll angle for covering the offset on a circle whose radius is half the
        // door's height. For example, doorStartX = 2 and height 2 give a circumference of 2π ≈
        // 6.28, so the roll is about -114.6 degrees, which tweens to 0 as the door rolls in.
        float doorRoll = -360f * doorStartX / (doorBounds.size.y / 2f * Mathf.PI * 2f);
        DOTween.To(() => doorRoll, x => 
        {
            doorRoll = x;
            door.localEulerAngles = new Vector3(0f, 0f, doorRoll);
        }, 0f, doorMoveDuration).SetDelay(doorMoveTime).SetEase(Ease.Linear).OnComplete(() => 
        {
            // After the roll ends, the door waits 0.5 seconds and then slides along Z by its own
            // depth over 3 seconds.
            door.DOMoveZ(door.position.z + doorBounds.size.z, 3f).SetDelay(0.5f).SetEase(Ease.Linear);
        });

        yield return null;

        // This loop runs script.Length + 1 times, so there is one wait before each line and one
        // after the last line. With duration 10 and 4 lines, each wait is 10 / 5 = 2 scaled
        // seconds, unless a click ends it early.
        for (int i = 0; i <= script.Length; i++)
        {
            float time = duration / (script.Length + 1);
            while (time > 0f && !Input.GetMouseButtonDown(0))
            {
                time -= Time.deltaTime;
                yield return null;
            }

            // The final pass only waits, and then the loop exits. Reading script[i] here would be
            // out of range.
            if (i == script.Length)
            {
                break;
            }

            textField.text = script[i];
            // This frame keeps the click that showed this line from also ending the next wait.
            yield return null;
        }

        controller.showResult();
    }

    void OnDrawGizmos()
    {
        // The lines are drawn only while the object is active. Both use the current door position,
        // so during play the door line moves with the door.
        if (gameObject.activeSelf)
        {
            Gizmos.DrawLine(cameraPos1, cameraPos2);
            Gizmos.DrawLine(door.position, door.position + new Vector3(doorStartX, 0, 0));
        }
    }
}
