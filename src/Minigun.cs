/*
 * Drives a hold-to-fire gun weapon. The pointer start and end hooks collect touches on the earth,
 * and each Update turns whether any touch is held into a warm-up timer that drives the crosshair
 * fill, shake, sounds and firing. Once the timer passes warmUpTime, shots are emitted at frequency
 * per second as raycasts through the crosshair, damaging IHittable objects and spawning hit
 * particles. activite must run before Update does anything, since it sets the activation flag and
 * the crosshair tween; deactivite resets the timers so the next activation starts cold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class Minigun : PlayerWeapon
{
    /// <summary>
    /// Seconds a touch must be held before firing starts; coolDownTime is extra timer headroom
    /// above it, so after a long hold the gun keeps firing for up to coolDownTime seconds after
    /// release.
    /// </summary>
    public float warmUpTime = 1;
    public float coolDownTime = 1;
    /// <summary>
    /// Shots per second; shootError is the largest random tilt, in degrees, on each axis of a
    /// shot's ray.
    /// </summary>
    public float frequency = 6;
    public float shootError = 2;
    /// <summary>
    /// camShake bounds each axis of the camera shake per hit; uiShake is the crosshair jitter
    /// radius while firing.
    /// </summary>
    public float camShake = 1;
    public float uiShake = 5;
    public float damage = 0.6f;

    public AudioSource startSound;
    public AudioSource fireSound;

    public CameraController cameraCtrl;
    public GameObject uiRoot;
    public RectTransform crosshair;
    public Image crosshairFill;
    /// <summary>
    /// Accumulated hold time, kept between 0 and warmUpTime + coolDownTime.
    /// </summary>
    float timer;

    /// <summary>
    /// Set once the crosshair's resting position has been captured.
    /// </summary>
    bool isInit;
    Vector3 crosshairPosition;

    /// <summary>
    /// Fractional shot accumulator; each whole unit above 1 fires one shot.
    /// </summary>
    float gunTimer;
    public GameObject[] hitEffect;

    /// <summary>
    /// Time.time when the speech bubble was last busy or a line was shown; lines are spaced at
    /// least two seconds apart.
    /// </summary>
    float speakTime;

    Tween startingTween;

    public string usaSpeakKey;
    public string avatarSpeakKey;

    /// <summary>
    /// Pointers currently held on the earth; the gun warms up while this list is non-empty.
    /// </summary>
    List<PointerEventData> touchList = new List<PointerEventData>();

    private void OnEnable()
    {
        // Kept hidden until activite shows it.
        uiRoot.SetActive(false);
    }

    public override void activite()
    {
        base.activite();
        GameController.instance.gameLibrary.leftBall.doIdleAnimation();
        GameController.instance.gameLibrary.rightBall.doRemotePickAnimation();


        // Capture the resting position only on the first activation; a later capture could record
        // the crosshair while it is shifted by the drop-in tween or shake.
        if (!isInit)
        {
            crosshairPosition = crosshair.localPosition;
            isInit = true;
        }

        uiRoot.SetActive(true);
        // Drop the crosshair 50 units below rest and bounce it back over half a second; Update
        // skips its own positioning while this tween plays.
        crosshair.localPosition = crosshairPosition + new Vector3(0, -50, 0);
        startingTween = crosshair.DOLocalMove(crosshairPosition, 0.5f).SetEase(Ease.OutBounce);

        startSound.volume = fireSound.volume = MusicSoundController.soundVolume;

        // Start with no held touches so stale entries cannot keep the timer rising.
        touchList.Clear();
    }

    public override void deactivite()
    {
        base.deactivite();
        uiRoot.SetActive(false);
        // Reset the warm-up and speech timers so the next activation starts from zero instead of
        // firing at once.
        gunTimer = 0;
        timer = 0;
        speakTime = 0;
        startSound.Stop();
        fireSound.Stop();
    }

    public override void onEarthPointerStart(BaseEventData baseEvent)
    {
        base.onEarthPointerStart(baseEvent);
        PointerEventData pointerData = baseEvent as PointerEventData;
        touchList.Add(pointerData);
    }
    public override void onEarthPointerEnd(BaseEventData baseEvent)
    {
        base.onEarthPointerEnd(baseEvent);
        PointerEventData pointerData = baseEvent as PointerEventData;
        touchList.Remove(pointerData);
    }
    private void Update()
    {
        if (!_isActiviated)
        {
            return;
        }

        if (touchList.Count > 0)
            timer += Time.deltaTime;
        else
            timer -= Time.deltaTime;
        
        // Fill is computed before clamping, so a frame's overshoot reaches fillAmount; Image
        // clamps it to 0–1, and the bar reads full through the whole cool-down band.
        crosshairFill.fillAmount = timer / warmUpTime;
        // Example with warmUpTime 1 and coolDownTime 1: a three-second hold leaves timer at 2;
        // after release it drops below 1, and firing stops, one second later.
        timer = Mathf.Clamp(timer, 0, warmUpTime + coolDownTime);

        // Jitter the crosshair only while firing, and leave it alone during the entrance tween.
        if (!startingTween.IsPlaying())
        {
            if (timer > warmUpTime)
            {
                crosshair.localPosition = crosshairPosition + Random.insideUnitSphere * uiShake;
            }

            else
            {
                crosshair.localPosition = crosshairPosition;
            }
        }

        if (timer > warmUpTime)
        {
            // At 60 frames per second and frequency 6, gunTimer gains 0.1 a frame, so a shot fires
            // about every ten frames; a long frame can fire several shots in this loop.
            if (frequency > 0)
                gunTimer += Time.deltaTime * frequency;
            while (gunTimer > 1)
            {
                gunTimer--;
                RaycastHit hit;

                // Aim through the crosshair's screen position; the null camera suits a
                // screen-space overlay canvas.
                Vector3 shootPoint = RectTransformUtility.WorldToScreenPoint(null, crosshair.position);
                TempData.current.minigunRecord++;

                Ray ray = Camera.main.ScreenPointToRay(shootPoint);
                // Tilt the ray randomly by up to shootError degrees around each axis.
                ray.direction = Quaternion.Euler(Random.Range(-shootError, shootError), Random.Range(-shootError, shootError), Random.Range(-shootError, shootError)) * ray.direction;
                if (
                    Physics.Raycast(ray, out hit, 9999, 1 << LayerMask.NameToLayer("BG") | 1 << LayerMask.NameToLayer("Objects"))
                    )
                {
                    // Every hit on BG or Objects shakes the camera; only hits on Objects deal
                    // damage.
                    GameController.instance.camera.shake = new Vector3(Random.Range(-camShake, camShake), Random.Range(-camShake, camShake), Random.Range(-camShake, camShake));

                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Objects"))
                    {
                        IHittable hittable = hit.collider.gameObject.GetComponentInParent(typeof(IHittable)) as IHittable;
                        if (hittable != null)
                        {
                            hittable.damage(new DamageData
                            {
                                damage = this.damage
                            });
                        }
                    }

                    // Five sparks fly outward within 60 degrees of the surface normal, shrinking
                    // to zero and removed after 0.4 seconds.
                    for (int i = 0; i < 5; i++)
                    {
                        GameObject go = Instantiate(hitEffect[Random.Range(0, hitEffect.Length)]);
                        go.transform.position = hit.point;
                        float angle = 60;
                        go.transform.forward = Quaternion.Euler(Random.Range(-angle, angle), Random.Range(-angle, angle), Random.Range(-angle, angle)) * -hit.normal;
                        go.transform.localScale *= Random.Range(1f, 2f);
                        go.transform.DOMove(go.transform.position - go.transform.forward * Random.Range(8f, 16f), 0.4f);
                        go.transform.DOScale(0, 0.4f);
                        Destroy(go, 0.4f);
                    }
                }
            }
            
            // While the bubble is busy, keep pushing speakTime forward so a new line waits two
            // seconds after it clears.
            if (GameController.instance.uiLibrary.upperTextBubble.isShowingText())
            {
                speakTime = Time.time;
            }
            else if (Time.time - speakTime > 2f)
            {
                if (!GameController.instance.uiLibrary.upperTextBubble.isShowingText())
                {
                    // 60 percent of lines come from the united_state_america list; the rest come
                    // from common plus any lines for the avatar's country.
                    if (Random.value < 0.6f)
                    {
                        List<string> texts = TextManager.GetList(name, "united_state_america");
                        GameController.instance.uiLibrary.upperTextBubble.showText(texts[Random.Range(0, texts.Count)]);
                    }

                    else
                    {
                        List<string> texts = TextManager.GetList(name, "common");

                        List<string> textsTempSource = TextManager.GetList(name, MainData.avatarCountry.name);
                        if (textsTempSource != null)
                            texts.AddRange(textsTempSource);
                        GameController.instance.uiLibrary.upperTextBubble.showText(texts[Random.Range(0, texts.Count)], true);
                    }
                }
                speakTime = Time.time;
            }

            // Sounds are left untouched when the volume is zero.
            if (MusicSoundController.soundVolume > 0f)
            {
                if (!fireSound.isPlaying)
                    fireSound.Play();
                startSound.Stop();
            }
        }
        else
        {
            // Drop any partial shot so the next firing period starts fresh.
            gunTimer = 0;
            if (MusicSoundController.soundVolume > 0f)
            {
                if (timer > 0f)
                {
                    // Pitch rises from 0.5 to 1 as the gun spins up; Lerp clamps timer, so pitch
                    // stays at 1 beyond one second.
                    startSound.pitch = Mathf.Lerp(.5f, 1.0f, timer);
                    if (!startSound.isPlaying)
                        startSound.Play();
                }
                else
                    startSound.Stop();

                fireSound.Stop();
            }
        }
    }
}
