/*
 * Non-attacking weapon that shows a satellite and a radar of crisis markers. activite reveals the
 * root and starts the startAnimation coroutine, which tweens the satellite in and unfolds its
 * panels over startDuration, then sets radarReady and loops an idle bob and radar pulse.
 * LateUpdate draws one particle per crisis, but only while radarReady is set. deactivite stops the
 * coroutine, kills the tweens and hides everything, and taps only show a line from speech and play
 * the fail sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Satellite : PlayerWeapon
{
    public GameObject root;
    public FaceToCamera cameraLocater;
    public Transform satellite;
    
    /// <summary>
    /// Roots of the two panel sides; each root swings from half of startAngle back to zero, and
    /// each panel swings from the full startAngle.
    /// </summary>
    public Transform ceilRootPositive;
    public Transform ceilRootNegative;

    public Transform[] ceilsPositive;
    public Transform[] ceilsNegative;

    public float startHeight = 5;
    public float startAngle = 45;
    public float startDuration = 2;
    
    public LineRenderer line;

    public float lineMaxRadius = 24;

    public ParticleSystem particles;
    public float uiAngle = 45;
    public float uiDotHeight = 78;
    public Renderer radarCircle;

    /// <summary>
    /// Lines shown when the player taps with this weapon.
    /// </summary>
    public string[] speech = new string[]
    {
        "This satellite is just for spying",
        "Satellite can't attack"
    };

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData pointerData = baseEvent as PointerEventData;
        if (pointerData.dragging)
        {
            return;
        }

        GameController.instance.uiLibrary.upperTextBubble.showText(speech[Random.Range(0, speech.Length)]);
        MusicSoundController.playSound(GameController.instance.soundLibrary.failTap);
    }

    Vector3 satelliteOriPos;
    Vector3 radarOriScale;
    /// <summary>
    /// Cache the rest pose before any animation changes it, and start hidden with the radar off.
    /// </summary>
    private void Awake()
    {
        satelliteOriPos = satellite.transform.localPosition;
        radarOriScale = radarCircle.transform.localScale;
        root.SetActive(false);
        line.gameObject.SetActive(false);
        radarReady = false;
    }
    public override void activite()
    {
        root.SetActive(true);
        base.activite();

        // Started by name so that deactivite can stop it with StopCoroutine using the same name.
        StartCoroutine("startAnimation");
        radarReady = false;
    }

    IEnumerator startAnimation()
    {
        // The satellite starts startHeight above rest and drops into place over startDuration.
        satellite.localPosition = satelliteOriPos + new Vector3(0, startHeight, 0);
        satellite.DOLocalMove(satelliteOriPos, startDuration);
        ceilRootPositive.localEulerAngles = new Vector3(0, startAngle * .5f, 0);
        ceilRootNegative.localEulerAngles = new Vector3(0, -startAngle * .5f, 0);

        ceilRootPositive.DOLocalRotate(new Vector3(0, 0, 0), startDuration);
        ceilRootNegative.DOLocalRotate(new Vector3(0, 0, 0), startDuration);

        foreach (Transform t in ceilsPositive)
        {
            t.localEulerAngles = new Vector3(0, startAngle, 0);
            t.DOLocalRotate(new Vector3(0,0,0), startDuration);
        }

        foreach (Transform t in ceilsNegative)
        {
            t.localEulerAngles = new Vector3(0, -startAngle, 0);
            t.DOLocalRotate(new Vector3(0, 0, 0), startDuration);
        }

        // The radar tint fades from alpha 0 to 0.5 while its scale grows from half to full size.
        radarCircle.material.SetColor("_TintColor", new Color(.5f, .5f, .5f, 0));
        radarCircle.sharedMaterial.DOColor(new Color(.5f, .5f, .5f, .5f), "_TintColor", startDuration);

        radarCircle.transform.localScale = radarOriScale * .5f;
        radarCircle.transform.DOScale(radarOriScale, startDuration);
        // Markers are drawn only after the intro finishes.
        yield return new WaitForSeconds(startDuration);
        radarReady = true;
        float timer = 0;
        while (true)
        {
            timer += Time.deltaTime;
            // The radar alpha (0.4 to 0.6) and the satellite's half-unit bob both follow a sine
            // with a four-second period; the loop runs until the coroutine is stopped.
            radarCircle.material.SetColor("_TintColor", new Color(.5f, .5f, .5f, .5f + .1f * Mathf.Sin(timer * Mathf.PI * .5f)));
            satellite.localPosition = satelliteOriPos + new Vector3(0, .5f * Mathf.Sin(timer * Mathf.PI * .5f), 0);
            yield return null;
        }
    }

    public override void deactivite()
    {
        base.deactivite();

        // Stopping the coroutine also ends its endless idle loop.
        StopCoroutine("startAnimation");

        satellite.DOKill();
        foreach (Transform t in ceilsPositive)
        {
            t.DOKill();
        }

        foreach (Transform t in ceilsNegative)
        {
            t.DOKill();
        }

        root.SetActive(false);
        line.gameObject.SetActive(false);
        radarReady = false;
    }

    /// <summary>
    /// Gates LateUpdate; false during the intro and while inactive.
    /// </summary>
    bool radarReady = false;
    void LateUpdate()
    {
        if (!radarReady)
            return;

        // The marker set is rebuilt each frame from the current crisis list, so markers appear and
        // vanish with crises.
        List<ParticleSystem.Particle> particleList = new List<ParticleSystem.Particle>();
        foreach (MonoBehaviour w in GameController.getCrisisList())
        {
            Transform t = w.GetComponent<Transform>();
            ParticleSystem.Particle particle = new ParticleSystem.Particle();
            particle.startColor = Color.white;
            particle.startSize = particles.main.startSize.Evaluate(.5f);
            // Each marker sits uiDotHeight from the origin, in a direction interpolated from the
            // camera-facing up toward the crisis's direction by uiAngle / 180 of the way; with
            // uiAngle 45 it lies a quarter of the way toward the crisis.
            particle.position = Quaternion.Lerp(Quaternion.FromToRotation(Vector3.up, Camera.main.transform.rotation * Quaternion.Euler(cameraLocater.rotation) * Vector3.up), Quaternion.FromToRotation(Vector3.up, t.position), this.uiAngle / 180) * Vector3.up * uiDotHeight;
            particle.remainingLifetime = particle.startLifetime = 1;
            particleList.Add(particle);
        }
        // Clear the existing particles, then replace them with exactly this frame's markers.
        particles.Clear();
        particles.SetParticles(particleList.ToArray(), particleList.Count);
    }
}
