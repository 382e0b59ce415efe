/*
 * Drives a hovering enemy that hunts countryballs over a sphere centred on the world origin until
 * its RepulsiveObject child runs out of hp. Enabling the object hides the suck light, shows its
 * catchphrase and starts doHunt through doNextAction. currentCoroutine holds whichever behaviour
 * is running, so starting a new one stops the old one. doHunt picks a target, flies to it, drains
 * it every quarter second while close, then waits and calls doNextAction again. Damage can
 * interrupt the hunt with doShock, which also returns to doNextAction, and goDie ends the cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Alien : MonoBehaviour, IHittable
{
    // Variable
    public GameObject suckLight;
    public Texture talkIcon;
    public GameObject[] flashingGameObject;
    public Coroutine currentCoroutine;
    public float speed = 18;
    private bool ready2escape = false;
    public string catchphase;
    public Transform root;
    private Vector3 rootOriPos;
    public Transform vehicle;
    /// <summary>
    /// Countryballs of the cannotIntoSpace country that this alien has already drained; doHunt
    /// skips them for the rest of this object's life.
    /// </summary>
    private List<CountryBall> badExperience = new List<CountryBall>();

    // Setting
    public CountryData cannotIntoSpace;

    // Source
    public GameObject dieEffect;
    public AudioClip suckSFX;
    public AudioClip dieSFX;

    // Use this for initialization
    void Start()
    {
        // Saved so the bobbing in Update and the sinking in goDie offset from the root's starting
        // local position.
        rootOriPos = root.transform.localPosition;
        GameController.registerCrisis(this);
        GameController.instance.setHealthUI(transform, 25, false);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    void OnEnable()
    {
        suckLight.SetActive(false);
        GameController.instance.countrySpeak(talkIcon, catchphase);
        doNextAction();
    }

    // Update is called once per frame
    void Update()
    {
        // Spins the vehicle about its Y axis at 180 degrees per second.
        vehicle.localEulerAngles = new Vector3(0, Time.time * 180 % 360);
        // Bobs the root up and down by one unit around its starting position, one full cycle per
        // second.
        root.transform.localPosition = new Vector3(0, Mathf.Sin(Mathf.PI * Time.time * 2), 0) + rootOriPos;
    }

    public void doNextAction()
    {
        // Only one behaviour coroutine runs at a time: any running hunt or shock is stopped before
        // the new hunt starts.
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);
        currentCoroutine = StartCoroutine("doHunt");
    }

    IEnumerator goDie()
    {
        // Stops a running hunt or shock so it cannot move the alien or call doNextAction during
        // the death animation.
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        // soundEffect
        MusicSoundController.playSound(dieSFX);
        suckLight.gameObject.SetActive(false);
        float time = 0;
        while (time < 1)
        {
            // Dividing by two stretches the fall to about two seconds.
            time += Time.deltaTime / 2;
            yield return null;
            root.localPosition = Vector3.Lerp(rootOriPos, new Vector3(0, 0, 0), time);
            // Tilts the root 30 degrees and spins that tilt three full turns while it sinks toward
            // its parent's origin.
            root.localRotation = Quaternion.FromToRotation(Vector3.up, Quaternion.Euler(0, time * 360 * 3, 0) * Quaternion.Euler(0, 0, 30) * Vector3.up);
        }
        GameObject go = UnityEngine.Object.Instantiate(dieEffect);
        go.transform.position = this.transform.position;
        go.transform.rotation = this.transform.rotation;
        Destroy(this.gameObject);
    }

    IEnumerator doHunt()
    {
        yield return null;
        // Find target, innocent countryball only
        CountryBall targetCountryBall = null;
        List<object[]> countryInnocentSortingList = new List<object[]>();
        // Pairs each unvisited candidate with its distance so the list can be sorted nearest
        // first.
        foreach (CountryBall cb in CountryBall.getInnocentList())
        {
            if (badExperience.Contains(cb)) continue;
            countryInnocentSortingList.Add(new object[] { cb, Vector3.Distance(cb.transform.position, this.transform.position) });
        }
        countryInnocentSortingList.Sort(delegate (object[] x, object[] y)
        {
            return ((float)x[1]).CompareTo((float)y[1]);
        });
        int count = countryInnocentSortingList.Count;
        // Picks at random among ranks 2 to 5 after the sort, skipping the two nearest. With 10
        // candidates the index is 2 to 5. With 3 it can only be 2, and with 1 it is 0. If the list
        // is empty there is no target, and the hunt goes straight to the wait below.
        if (count > 0) targetCountryBall = countryInnocentSortingList[UnityEngine.Random.Range(Math.Min(2, count - 1), Math.Min(6, count))][0] as CountryBall;

        // Is target CountryBall be innocent?
        int badTime = 0;
        float hurtTimer = 0;
        while (targetCountryBall && targetCountryBall.isInnocent())
        {
            // Rotation
            Quaternion surfaceRotation = Quaternion.FromToRotation(Vector3.up, this.transform.position);
            Quaternion localHeading = Quaternion.Inverse(surfaceRotation) * this.transform.rotation;
            Quaternion targetSurfaceRotation = Quaternion.FromToRotation(Vector3.up, targetCountryBall.transform.position);
            Vector3 targetDirection = Quaternion.Inverse(surfaceRotation) * targetSurfaceRotation * Vector3.up;
            targetDirection.y = 0;
            Quaternion targetHeading = Quaternion.FromToRotation(Vector3.forward, targetDirection);
            Vector3 forward = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(surfaceRotation * Vector3.up, targetSurfaceRotation * Vector3.up), 1) * this.transform.position - this.transform.position;

            // q1 moves the alien across the surface toward the target at speed degrees per second.
            // q2 turns its heading toward the target at 180 degrees per second.
            Quaternion q1 = Quaternion.RotateTowards(surfaceRotation, targetSurfaceRotation, Time.deltaTime * speed);
            Quaternion q2 = Quaternion.RotateTowards(localHeading, targetHeading, Time.deltaTime * 180);

            this.transform.rotation = q1 * q2;
            // Setting the position from q1 keeps the alien at EarthRadius from the origin.
            this.transform.position = q1 * Vector3.up * MainData.EarthRadius;

            hurtTimer += Time.deltaTime;
            // Damage is applied in 0.25 second ticks. The while loop catches up on several ticks
            // after a long frame, and it stops once the target is cleared.
            while (hurtTimer > 0.25f && targetCountryBall)
            {
                hurtTimer -= 0.25f;
                if (Vector3.Distance(targetCountryBall.transform.position, this.transform.position) < 1.6f)
                {
                    // A ball of the cannotIntoSpace country takes zero damage. The ninth such tick
                    // drops it as the target, and because it is in badExperience it is never
                    // chosen again.
                    if (targetCountryBall.getCountry() == cannotIntoSpace)
                    {
                        if (!badExperience.Contains(targetCountryBall))
                        {
                            badExperience.Add(targetCountryBall);
                        }
                        targetCountryBall.damage(new DamageData { sender = this, damage = 0, ignoreHappiness = true });
                        badTime++;
                        if (badTime > 8)
                        {
                            targetCountryBall = null;
                        }
                    }
                    else
                    {
                        targetCountryBall.damage(new DamageData { sender = this, damage = 2, ignoreHappiness = true });
                    }
                    // The suck light and its sound turn on only at the first tick in range and
                    // stay on until the hunt ends.
                    if (!suckLight.activeSelf)
                    {
                        suckLight.SetActive(true);
                        MusicSoundController.playSound(suckSFX);
                    }
                }
            }
            yield return null;
        }
        // Pauses between hunts for a time given by the game controller.
        yield return new WaitForSeconds(GameController.instance.getLearningLerp(4, 1));

        // Close space suck
        suckLight.SetActive(false);

        doNextAction();
    }

    IEnumerator doShock()
    {
        // Shakes the heading randomly by up to 10 degrees each frame for ten seconds, then resumes
        // hunting.
        float time = 10;
        Quaternion oriRotation = this.transform.rotation;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
            this.transform.rotation = oriRotation * Quaternion.Euler(0, UnityEngine.Random.Range(-10.0f, 10.0f), 0);
        }
        yield return null;
        doNextAction();
    }

    public virtual void damage(DamageData damageData)
    {
        RepulsiveObject repulsiveObject = GetComponentInChildren<RepulsiveObject>();
        // Hits count only while the RepulsiveObject child still has hp. Once it reaches zero,
        // further damage does nothing.
        if (repulsiveObject && repulsiveObject.hp > 0)
        {
            ready2escape = true;
            repulsiveObject.damage(damageData.damage);
            // Electric damage interrupts the current behaviour with a shock.
            if (damageData.type == DamageData.DamageType.Electric)
            {
                if (currentCoroutine != null) StopCoroutine(currentCoroutine);
                currentCoroutine = StartCoroutine(doShock());
            }
            foreach (GameObject fgo in flashingGameObject)
            {
                FlashEffect.create(fgo, 0.5f);
            }
            if (repulsiveObject.hp <= 0)
            {
                // goDie stops the running behaviour coroutine before it animates the death.
                StartCoroutine("goDie");
            }
        }
    }

    public float getHealthRate()
    {
        RepulsiveObject repulsiveObject = GetComponentInChildren<RepulsiveObject>();
        if (repulsiveObject == null)
        {
            // Without a RepulsiveObject child the health rate reads as zero.
            return 0;
        }
        else
        {
            return repulsiveObject.hp / repulsiveObject.data.hp;
        }
    }
}
