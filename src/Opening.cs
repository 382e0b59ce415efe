/*
 * Waits one frame, renames forceName to usa, waits another frame, then plays the assigned
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Opening : MonoBehaviour
{
    public Animation animation;
    public GameObject forceName;
    // Use this for initialization
    IEnumerator Start()
    {

        yield return null;
        forceName.name = "usa";
        yield return null;
        animation.Play();
    }
}
