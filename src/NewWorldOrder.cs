/*
 * Runs a boss enemy that moves over a sphere centred on the world origin, with radius
 * MainData.EarthRadius. Each action is a coroutine that ends by calling doNextAction, which makes
 * a weighted random pick and starts the next action, so the actions chain until something stops
 * them. currentCoroutine holds the running action so that doNextAction, damage and goDie can stop
 * it first. Hits go to a child RepulsiveObject: any hit favours an escape move on the next pick,
 * electric hits start a shock, and zero hp starts goDie. Update applies contact damage every frame
 * and scrolls the sunglasses texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public class NewWorldOrder : MonoBehaviour, IHittable {

    [Serializable]
    public class Animations {
        public AnimationClip idleAnimation, shiftAnimation, rocketAnimation, rushAnimation, dieAnimation;
    }
    public Animations animations;

    [Serializable]
    public class SoundLibrary {
        public AudioSource minigun, shift;
        public AudioClip rush;
        public AudioClip[] missile;
        public AudioClip rotate;
    }
    public SoundLibrary soundLibrary;

    /// <summary>
    /// Contact damage is walkDamage normally and rushDamage while isRushing is set; goDie deals
    /// dieDamage to CountryBall objects within dieRadius.
    /// </summary>
    [Serializable]
    public class DifficultySetting {
        public float walkDamage = 1, rushDamage = 3, dieDamage = 5;
        public float dieRadius = 20f;
    }
    public DifficultySetting difficultySetting;
    /// <summary>
    /// Handle of the running action coroutine; it is stopped before any other action, a shock or
    /// death takes over.
    /// </summary>
    [NonSerialized]
    public Coroutine currentCoroutine;
    /// <summary>
    /// Set by every hit that lands while hp is above zero. It is read and cleared by the next
    /// doNextAction, so it affects one pick only.
    /// </summary>
    bool ready2escape = false;

    /// <summary>
    /// Rotated during shift and rush so the base's texture mapping turns while the body moves
    /// across the surface.
    /// </summary>
    public RealTimePlanarMapping bottomMapping;
    public Renderer sunglasses;
    public Transform upper, minigunBox, minigun;
    /// <summary>
    /// Missile launch points, reused in order by index modulo their count.
    /// </summary>
    public Transform[] missileHoles;
    public ParticleSystem missileParticle;
    public Transform leftLever, rightLever;
    public Transform rocketFire;
    Quaternion leftLeverOriRot, rightLeverOriRot;
    public TinyMissile missileSource;
    public GameObject[] minigunHitEffect;
    public Texture talkIcon;
    public GameObject[] flashingGameObject;

    public GameObject dieExplosionSource;

    /// <summary>
    /// Sets the minigun source to the global sound volume before any action can start playing it.
    /// </summary>
    void Awake() {
        soundLibrary.minigun.volume = MusicSoundController.soundVolume;
        updateAnimation();
        GameController.instance.setHealthUI(transform, 30);
    }

    /// <summary>
    /// Registers with GameController here and unregisters in OnDestroy, so the registration lasts
    /// as long as the object exists.
    /// </summary>
    void Start() {
        GameController.registerCrisis(this);
    }
    void OnDestroy() {
        GameController.unregisterCrisis(this);
    }
    /// <summary>
    /// Editor-only markers: a sphere of radius 0.5 at each missile hole.
    /// </summary>
    void OnDrawGizmos() {
        foreach (var item in missileHoles) {
            Gizmos.DrawWireSphere(item.position, 0.5f);
        }
    }
    /// <summary>
    /// Hides the rocket flame, caches the lever rotations, starts the action loop and shows a line
    /// of speech with talkIcon.
    /// </summary>
    void OnEnable() {
        rocketFire.gameObject.SetActive(false);
        leftLeverOriRot = leftLever.localRotation;
        rightLeverOriRot = rightLever.localRotation;
        doNextAction();
        GameController.instance.countrySpeak(talkIcon, "The Goyim Know.");
    }
    public void updateAnimation() {
        List<AnimationClip> animationList = new List<AnimationClip>();
    }
    /// <summary>
    /// Stops any running action, then builds a weighted list of candidates. Only candidates whose
    /// permission equals the highest permission in the list survive. The pick is then weighted by
    /// weight.
    /// </summary>
    public void doNextAction() {
        if (currentCoroutine != null) {
            StopCoroutine(currentCoroutine);
        }
        List<CountryBallBase.RandomChoice> randomChoices = new List<CountryBallBase.RandomChoice>();
        randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doIdle", weight = GameController.instance.getLearningLerp(2f, 1f) });
        randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doRotate", weight = GameController.instance.getLearningLerp(2f, 1f) });
        randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doMinigun", weight = 1 });
        randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doMissile", weight = 1 });
        // After a hit, doShift is offered at weight 20 and doRush at 2. If idle and rotate weigh 2
        // each, the total is 2+2+1+1+20+2 = 28, so a shift is chosen 20 times in 28.
        if (ready2escape) {
            randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doShift", weight = 20 });
            randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doRush", weight = 2f });
            ready2escape = false;
        } else {
            randomChoices.Add(new CountryBallBase.RandomChoice() { name = "doRush", weight = 1f });
        }

        float maxPermission = 0;
        foreach (var item in randomChoices) {
            if (item.permission > maxPermission) {
                maxPermission = item.permission;
            }
        }
        // Removing an item shifts the later ones down, so i is stepped back to avoid skipping the
        // element that moved into slot i.
        for (int i = 0; i < randomChoices.Count; i++) {
            if (randomChoices[i].permission != maxPermission) {
                randomChoices.RemoveAt(i);
                i--;
            }
        }
        float allWeight = 0;
        foreach (var item in randomChoices) {
            allWeight += item.weight;
        }
        // Subtracts weights in list order until the draw reaches zero or below. For example, with
        // weights 2, 2, 1, 1, 1 and a draw of 3.5, the running value goes 1.5, then -0.5, so
        // doRotate is chosen.
        float random = Random.Range(0, allWeight);
        CountryBallBase.RandomChoice randomChoice = null;
        foreach (var item in randomChoices) {
            random -= item.weight;
            if (random <= 0) {
                randomChoice = item;
                break;
            }
        }
        if (randomChoice.name == "doIdle") {
            currentCoroutine = StartCoroutine("doIdle");
        }else if (randomChoice.name == "doMissile") {
            currentCoroutine = StartCoroutine("doMissile");
        } else if (randomChoice.name == "doRotate") {
            currentCoroutine = StartCoroutine("doRotate");
        } else if (randomChoice.name == "doMinigun") {
            currentCoroutine = StartCoroutine("doMinigun");
        } else if (randomChoice.name == "doShift") {
            currentCoroutine = StartCoroutine("doShift");
        } else if (randomChoice.name == "doRush") {
            currentCoroutine = StartCoroutine("doRush");
        }
    }
    /// <summary>
    /// Lowers the upper body by 0.6 over 0.2 s and holds it there. It then raises the body back and
    /// adds 0.2 s plus a random 0.5 to 1 s before the next pick.
    /// </summary>
    IEnumerator doIdle() {
        Vector3 oriPos = upper.transform.localPosition;
        upper.transform.DOLocalMoveY(oriPos.y - 0.6f, 0.2f);
        yield return new WaitForSeconds(GameController.instance.getLearningLerp(2f, 0.8f));
        upper.transform.DOLocalMoveY(oriPos.y, 0.2f);
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        doNextAction();
    }
    IEnumerator doRotate() {
        MusicSoundController.playSound(soundLibrary.rotate);
        // The random yaw is up to 360 degrees, but Quaternion.Angle measures the shortest turn, so
        // totalRotateAngle is at most 180.
        Quaternion toRot = transform.rotation * Quaternion.Euler(0, Random.Range(0, 360f), 0);
        float totalRotateAngle = Quaternion.Angle(toRot, transform.rotation);
        float allTime = 1;
        while (allTime > 0) {
            allTime -= Time.deltaTime;
            // The step is the whole angle divided by the time left, so it grows every frame. For
            // example, 90 degrees with 0.5 s left and a 0.02 s frame gives a 3.6-degree step.
            // RotateTowards clamps the step so the turn stops exactly at toRot. Mathf.Max keeps
            // the divisor positive on the last frame, when allTime may drop to zero or below.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, toRot, totalRotateAngle / Mathf.Max(allTime, Time.deltaTime) * Time.deltaTime);
            yield return null;
        }
        doNextAction();
    }
    IEnumerator doMissile() {
        upper.DOLocalRotate(new Vector3(-12, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);
        // Fires 12 missiles 0.15 s apart, about 1.8 s in total, cycling through the holes.
        for (int i = 0; i < 12; i++) {
            Vector3 from = missileHoles[i % missileHoles.Length].position;
            // Rotating the hole's world position about axes through the origin moves it across the
            // sphere: 50 to 85 degrees about the body's right axis and up to 30 degrees either
            // side about its up axis. The result is then projected onto the surface.
            Vector3 target = (Quaternion.AngleAxis(Random.Range(-30f, 30f), transform.up) * Quaternion.AngleAxis(Random.Range(50f, 85f), transform.right)) * from;
            target = target.normalized * MainData.EarthRadius;
            Vector3 midPoint = Quaternion.Lerp(Quaternion.LookRotation(from), Quaternion.LookRotation(target), 0.5f) * from;
            // The midpoint of the chord is pushed out to 1.72 times the radius, so the path
            // between launch and impact arcs high above the surface.
            midPoint = (from + target) / 2;
            midPoint = midPoint.normalized * MainData.EarthRadius * 1.72f;
            MusicSoundController.playSound(soundLibrary.missile[Random.Range(0, soundLibrary.missile.Length)]);
            TinyMissile tinyMissile = Instantiate(missileSource);
            tinyMissile.init(from, midPoint, target, 1f);
            tinyMissile.damage = 2f;
            tinyMissile.sender = this;
            // Adds one muzzle particle at the hole, moving along the upper body's forward
            // direction at the system's start speed.
            ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
            emitParams.velocity = upper.forward * missileParticle.startSpeed;
            emitParams.position = from;
            missileParticle.Emit(emitParams, 1);
            yield return new WaitForSeconds(0.15f);
        }
        upper.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);
        doNextAction();
    }
    IEnumerator doMinigun() {
        minigunBox.DOLocalRotate(new Vector3(32, 0, 0), 0.5f);
        // Spin-up: for 0.5 s the barrel turns at 360 degrees per second about its local z while
        // the box tilts to 32 degrees.
        for (float t = 0; t < 0.5f; t += Time.deltaTime) {
            minigun.localRotation = Quaternion.Euler(0, 0, Time.deltaTime * 360) * minigun.localRotation;
            yield return null;
        }
        bool isLeft = Random.value < 0.5f;
        soundLibrary.minigun.Play();
        // For 2 s the whole body turns at 180 degrees per second in one random direction, a full
        // 360-degree sweep. One ray is cast from the barrel each frame.
        for (float t = 0; t < 2; ) {
            minigun.localRotation = Quaternion.Euler(0, 0, Time.deltaTime * 360) * minigun.localRotation;
            transform.RotateAround(transform.position, transform.up, (isLeft?1:-1) * 180 * Time.deltaTime);
            yield return null;
            t += Time.deltaTime;
            Ray ray = new Ray(minigun.position, minigun.forward);
            RaycastHit hit;
            // The ray hits only the BG and Objects layers. Only hits on Objects deal damage, 1 per
            // frame, to an IHittable on the collider or one of its parents. Every hit spawns
            // sparks.
            if (Physics.Raycast(ray, out hit, 9999, 1 << LayerMask.NameToLayer("BG") | 1 << LayerMask.NameToLayer("Objects"))) {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Objects")) {
                    IHittable hittable = hit.collider.gameObject.GetComponentInParent(typeof(IHittable)) as IHittable;
                    if (hittable != null) {
                        hittable.damage(new DamageData() {
                            damage = 1,
                            sender = this
                        });
                    }
                }
                // Each of the three sparks points into the surface, jittered by up to 60 degrees
                // on each axis. It then flies 8 to 16 units back along the opposite direction,
                // shrinking to nothing over 0.4 s, and is destroyed when the 0.4 s ends.
                for (int i = 0; i < 3; i++) {
                    GameObject effect = Instantiate(minigunHitEffect[Random.Range(0, minigunHitEffect.Length)]);
                    effect.transform.position = hit.point;
                    float spread = 60;
                    effect.transform.forward = Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), Random.Range(-spread, spread)) * -hit.normal;
                    effect.transform.localScale *= Random.Range(1f, 2f);
                    effect.transform.DOMove(effect.transform.position - effect.transform.forward * Random.Range(8f, 16f), 0.4f);
                    effect.transform.DOScale(0, 0.4f);
                    Destroy(effect, 0.4f);
                }
            }
        }
        soundLibrary.minigun.Stop();
        minigunBox.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);
        doNextAction();
    }
    /// <summary>
    /// Counts as rushing for contact damage. For 2 s it rolls about its own forward axis at 45
    /// degrees per second. Because the position is reset to up times EarthRadius every frame, this
    /// moves the body about 90 degrees of arc sideways over the sphere.
    /// </summary>
    IEnumerator doShift() {
        bool isLeft = Random.value < 0.5f;
        isRushing = true;
        upper.DOLocalRotate(new Vector3(0, 0, isLeft ? 10 : -10), 0.2f);
        soundLibrary.shift.Play();
        for (float t = 0; t < 2; t += Time.deltaTime) {
            bottomMapping.rotation = (Quaternion.Euler(0, 0, (isLeft ? 180 : -180) * Time.deltaTime) * Quaternion.Euler(bottomMapping.rotation)).eulerAngles;
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * (isLeft ? 45 : -45), transform.forward) * transform.rotation;
            transform.position = transform.up * MainData.EarthRadius;
            yield return null;
        }
        soundLibrary.shift.Stop();
        upper.DOLocalRotate(new Vector3(0, 0, 0), 0.2f);
        isRushing = false;
        yield return new WaitForSeconds(0.2f);
        doNextAction();
    }
    /// <summary>
    /// Same surface movement as doShift, but it pitches about the right axis at 80 degrees per
    /// second, about 160 degrees of arc in 2 s. The flame grows from 0.5 to 2 on z and then shrinks
    /// back. The flame is hidden only after the final 0.2 s wait.
    /// </summary>
    IEnumerator doRush() {
        isRushing = true;
        rocketFire.gameObject.SetActive(true);
        rocketFire.localScale = new Vector3(1, 1, 0.5f);
        Vector3 oriPos = upper.transform.localPosition;
        upper.transform.DOLocalMoveY(oriPos.y - 0.6f, 0.2f);
        yield return new WaitForSeconds(0.5f);
        rocketFire.DOScale(new Vector3(1, 1, 2), 0.2f);
        MusicSoundController.playSound(soundLibrary.rush);
        for (float t = 0; t < 2; t += Time.deltaTime) {
            bottomMapping.rotation = (Quaternion.Euler(180 * Time.deltaTime, 0, 0) * Quaternion.Euler(bottomMapping.rotation)).eulerAngles;
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * 80, transform.right) * transform.rotation;
            transform.position = transform.up * MainData.EarthRadius;
            yield return null;
        }
        upper.transform.DOLocalMoveY(oriPos.y, 0.2f);
        rocketFire.DOScale(new Vector3(1, 1, 0.5f), 0.2f);
        isRushing = false;
        yield return new WaitForSeconds(0.2f);
        rocketFire.gameObject.SetActive(false);
        doNextAction();
    }
    /// <summary>
    /// True during shift and rush, which raises Update's contact damage to rushDamage.
    /// </summary>
    bool isRushing;
    /// <summary>
    /// Holds the starting rotation and jitters yaw by up to 10 degrees either way every frame for
    /// 10 s, then resumes the action loop.
    /// </summary>
    IEnumerator doShock() {
        Quaternion initRot = transform.rotation;
        for (float t = 10; t > 0; ) {
            t -= Time.deltaTime;
            yield return null;
            transform.rotation = initRot * Quaternion.Euler(0, UnityEngine.Random.Range(-10f, 10f), 0);
        }
        yield return null;
        doNextAction();
    }
    /// <summary>
    /// Clears the rush flag and sounds and stops the running action. It then damages every
    /// CountryBall within dieRadius, pushing each one outward from the centre, and spawns the
    /// explosion. The object is destroyed one frame later.
    /// </summary>
    IEnumerator goDie() {
        isRushing = false;
        soundLibrary.minigun.Stop();
        soundLibrary.shift.Stop();
        if (currentCoroutine != null) {
            StopCoroutine(currentCoroutine);
        }
        foreach (var item in CountryBall.list) {
            if (Vector3.Distance(transform.position, item.transform.position) < difficultySetting.dieRadius) {
                item.damage(new DamageData() {
                    sender = this,
                    damage = difficultySetting.dieDamage,
                    type = DamageData.DamageType.Bounce,
                    direction = (item.transform.position - transform.position).normalized
                });
            }
        }
        Instantiate(dieExplosionSource, transform.position, transform.rotation);
        yield return null;
        Destroy(gameObject);
    }
    void Update() {
        // The offset is a triangle wave. With s = time × 0.6 mod 2, it uses s while s is below 1
        // and 2 − s otherwise, then subtracts 0.5. This swings between −0.5 and 0.5, with a period
        // of about 3.33 s. For example, at a time of 2.5, s is 1.5, which gives 0.5 − 0.5 = 0.
        sunglasses.material.mainTextureOffset = new Vector2(((Time.time * 0.6f % 2 < 1) ? (Time.time * 0.6f % 2) : (2 - Time.time * 0.6f % 2)) - 0.5f, sunglasses.material.mainTextureOffset.y);

        // Damage is applied on every frame that a ball stays within 12 units, so it adds up over
        // time, pushing outward from the centre.
        foreach (var item in CountryBall.list) {
            if (Vector3.Distance(item.transform.position, transform.position) < 12f) {
                Vector3 push = item.transform.position - transform.position;
                item.damage(new DamageData() {
                    sender = this,
                    damage = isRushing ? difficultySetting.rushDamage : difficultySetting.walkDamage,
                    type = DamageData.DamageType.Bounce,
                    direction = (item.transform.position - transform.position).normalized
                });
            }
        }
    }
    #region IHittable
    /// <summary>
    /// Hits count only while a child RepulsiveObject has hp above zero. goDie therefore starts only
    /// on the hit that brings hp to zero or below, and later hits are ignored.
    /// </summary>
    public virtual void damage(DamageData damageData) {
        RepulsiveObject repulsiveObject = GetComponentInChildren<RepulsiveObject>();
        if (repulsiveObject && repulsiveObject.hp > 0) {
            ready2escape = true;
            repulsiveObject.damage(damageData.damage);
            // An electric hit stops the clip animation and the current action and starts doShock
            // in its place. It also clears the rush state, both looping sounds and the flame,
            // because the interrupted coroutine will no longer reset them.
            if(damageData.type == DamageData.DamageType.Electric) {
                Animation anim = GetComponent<Animation>();
                anim.Stop();
                if (currentCoroutine != null) {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(doShock());
                isRushing = false;
                soundLibrary.minigun.Stop();
                soundLibrary.shift.Stop();
                rocketFire.gameObject.SetActive(false);
            }
            foreach (var item in flashingGameObject) {
                FlashEffect.create(item, 0.5f);
            }
            if (repulsiveObject.hp <= 0) {
                StartCoroutine("goDie");
            }
        }
    }

    /// <summary>
    /// The ratio of current hp to data.hp, for example 15 of 30 gives 0.5. It returns 0 when there
    /// is no RepulsiveObject.
    /// </summary>
    public float getHealthRate() {
        RepulsiveObject repulsiveObject = GetComponentInChildren<RepulsiveObject>();
        if (repulsiveObject == null) {
            return 0;
        }
        return repulsiveObject.hp / repulsiveObject.data.hp;
    }
    #endregion
}
