/*
 * Drives a boss-like ball that moves over a spherical planet centred at the origin, hurts nearby
 * CountryBall instances and turns into a plain CountryBall when it dies. Its behaviour is a chain
 * of coroutines: each of doWait, doIdle, doBigJump, doRotate, doWander and doShock ends by calling
 * doNextAction, which stops whatever is in currentCoroutine and starts a weighted random next
 * step. The damage method can break into this chain with a shock, or start goDie. Being hit sets
 * ready2escape, and the next choice then strongly favours a big jump.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FouthReich : CountryBallBase
, IHittable {

    /// <summary>
    /// Clips registered on the Animation component by updateAnimation; names come from each clip's
    /// own name.
    /// </summary>
    [System.Serializable]
    public class Animations{
        public AnimationClip[] idleAnimations;
        public AnimationClip walkAnimation;
        public AnimationClip jumpAnimation;
        public AnimationClip dieAnimation;
    }

    /// <summary>
    /// Damage dealt per contact: walkDamage on every frame a ball is within 12 units, and
    /// jumpDamage once per landing.
    /// </summary>
    [System.Serializable]
    public class DifficultySetting{
        public float walkDamage = 1f;
        public float jumpDamage = 5f;
    }

    public Animations animations;

    /// <summary>
    /// Both speeds are in degrees of arc per second around the planet centre, since travel time is
    /// the turned angle divided by them.
    /// </summary>
    public float walkSpeed = 20f;
    public float jumpSpeed = 30f;
    /// <summary>
    /// Extra height per second of flight time, so longer jumps also go higher.
    /// </summary>
    public float jumpHeight = 15f;

    public float jumpHitRange = 30f;

    public DifficultySetting difficultySetting;

    /// <summary>
    /// Holds the one running behaviour coroutine, so the next action or a shock can stop it before
    /// starting another.
    /// </summary>
    [System.NonSerialized]
    public Coroutine currentCoroutine;

    public CountryData germany;

    /// <summary>
    /// Set false only while doBigJump is in the air; doWander waits for it to be true.
    /// </summary>
    bool onGround;

    /// <summary>
    /// Set by damage and cleared by the next doNextAction, after it has weighted doBigJump at 6.
    /// </summary>
    bool ready2escape;

    public GameObject groundEffect;

    public Texture talkIcon;

    protected override void Awake(){
        base.Awake();
        updateAnimation();
        GameController.instance.setHealthUI(transform, 25f, false);
    }

    void Start(){
        GameController.registerCrisis(this);
    }

    void OnDestroy(){
        GameController.unregisterCrisis(this);
    }

    void OnEnable(){
        // Started by name so that StopCoroutine on the stored handle can end it; this begins the
        // action chain.
        currentCoroutine = StartCoroutine("doWait");
        GameController.instance.countrySpeak(talkIcon, "Guten Tag");
    }

    public void updateAnimation(){
        List<AnimationClip> clips = new List<AnimationClip>();
        clips.AddRange(animations.idleAnimations);
        clips.Add(animations.walkAnimation);
        clips.Add(animations.jumpAnimation);
        clips.Add(animations.dieAnimation);

        Animation anim = GetComponent<Animation>();
        foreach(AnimationClip clip in clips){
            anim.AddClip(clip, clip.name);
        }
        // Half speed means walk and jump take twice their clip length to finish playing, which the
        // isPlaying waits rely on.
        anim[animations.walkAnimation.name].speed = 0.5f;
        anim[animations.jumpAnimation.name].speed = 0.5f;
    }

    void Update()
    {
        // Runs every frame, so each nearby ball takes walkDamage once per frame and is pushed
        // directly away from this object.
        foreach(CountryBall item in CountryBall.list)
        {
            if(Vector3.Distance(item.transform.position, transform.position)< 12f)
            {
                Vector3 normal = (item.transform.position - transform.position);
                item.damage(new DamageData()
                {
                    sender = this,
                    damage = difficultySetting.walkDamage,
                    type = DamageData.DamageType.Bounce,
                    direction = (item.transform.position - transform.position).normalized,
                });
            }
        }
    }

    public void doNextAction(){
        if(currentCoroutine != null){
            StopCoroutine(currentCoroutine);
        }
        // The stopped coroutine may have been mid-jump, so the ground flag is reset before a new
        // action starts.
        onGround = true;
        resetPose();
        List<RandomChoice> choices = new List<RandomChoice>();
        choices.Add(new RandomChoice(){
            name = "doIdle",
            weight = GameController.instance.getLearningLerp(2f, 1f)
        });
        if(ready2escape){
            choices.Add(new RandomChoice(){
                name = "doBigJump",
                weight = 6f
            });
            ready2escape = false;
        }
        else{
            choices.Add(new RandomChoice(){
                name = "doBigJump",
                weight = 0.5f
            });
        }
        choices.Add(new RandomChoice(){
            name = "doWait",
            weight = GameController.instance.getLearningLerp(1f, 0.5f)
        });
        choices.Add(new RandomChoice(){
            name = "doRotate",
            weight = 0.8f
        });
        choices.Add(new RandomChoice(){
            name = "doWander",
            weight = 1f,
        });

        // Only choices whose permission equals the highest value survive; none of the choices here
        // set permission in their initializers.
        float maxPermission = 0f;
        foreach(RandomChoice choice in choices){
            if(choice.permission > maxPermission){
                maxPermission = choice.permission;
            }
        }
        for(int i = 0; i < choices.Count; i ++){
            if(choices[i].permission != maxPermission){
                choices.RemoveAt(i);
                i--;
            }
        }

        float all = 0f;
        foreach(RandomChoice choice in choices){
            all += choice.weight;
        }

        // Roulette pick: subtract each weight until the remainder reaches zero. With weights idle
        // 2, bigJump 0.5, wait 1, rotate 0.8 and wander 1 (total 5.3), rnd 2.3 leaves 0.3 after
        // idle and -0.2 after bigJump, so bigJump is chosen.
        float rnd = Random.Range(0f, all);
        RandomChoice selected = null;
        foreach(RandomChoice choice in choices){
            rnd -= choice.weight;
            if(rnd <= 0){
                selected = choice;
                break;
            }
        }

        if(selected.name == "doIdle"){
            currentCoroutine = StartCoroutine("doIdle");
        }
        else if(selected.name == "doBigJump"){
            currentCoroutine = StartCoroutine("doBigJump");
        }
        else if(selected.name == "doRotate"){
            currentCoroutine = StartCoroutine("doRotate");
        }
        else if(selected.name == "doWander"){
            currentCoroutine = StartCoroutine("doWander");
        }
        else{currentCoroutine = StartCoroutine("doWait");}
    }

    IEnumerator doWait(){
        // The learning offset scales the pause from 3x down to 1x: at offset 0 the wait is 1.5–3.6
        // s, and at 1 it is 0.5–1.2 s.
        yield return new WaitForSeconds(Random.Range(0.5f, 1.2f) * Mathf.Lerp(3f, 1f, GameController.instance.getLearningOffset()));
        doNextAction();
    }

    IEnumerator doIdle(){
        GetComponent<Animation>().Play(animations.idleAnimations[Random.Range(0, animations.idleAnimations.Length)].name);
        while(GetComponent<Animation>().isPlaying){yield return null;}
        doNextAction();
    }

    IEnumerator doBigJump(){
        GetComponent<Animation>().Stop();
        float jumpTime = animations.jumpAnimation.length;

        onGround = false;
        //trans from current to faceForward
        Quaternion faceForward = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion toTurn = Quaternion.Inverse(faceForward)*transform.rotation;
        // Random tilt of up to 90 degrees on two axes picks the landing spot. Its horizontal part,
        // toPos, gives rotateBack, which faces the ball along the travel direction.
        Quaternion jumpTurn = Quaternion.Euler(Random.Range(-90f, 90f), 0, Random.Range(-90f, 90f));
        Quaternion target = faceForward * jumpTurn;
        Vector3 toPos = jumpTurn * Vector3.up;
        toPos.y = 0;
        Quaternion rotateBack = Quaternion.FromToRotation(Vector3.forward, toPos);
        
        // Flight time is the arc angle over jumpSpeed. A 60 degree turn gives 2 s, and maxOffset
        // is then 2 × 15 = 30 units of peak height.
        float count = Quaternion.Angle(Quaternion.identity, jumpTurn)/jumpSpeed;
        float t = 0;
        bool canHit = false;
        float maxOffset = count*jumpHeight;
        while(t < count){
            Vector3 forward = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(faceForward*Vector3.up, target*Vector3.up), 1f) * transform.position - transform.position;
            t += Time.deltaTime;
            Quaternion current = Quaternion.Lerp(faceForward, target, t/count);
            // The facing blend finishes within 0.5 s, because Quaternion.Lerp clamps t, while the
            // position blend runs for the whole flight.
            Quaternion current2 = Quaternion.Lerp(toTurn, rotateBack, t/0.5f);
            transform.rotation = current*current2;
            // The sine rises from zero at take-off to maxOffset at mid-flight, then falls back to
            // the surface radius on landing.
            transform.position = current * Vector3.up * (MainData.EarthRadius + Mathf.Sin(Mathf.PI*t/count)*maxOffset);
            yield return null;
        }
        // Landing hits every ball within jumpHitRange once, pushing each away from the landing
        // point.
        foreach(CountryBall item in CountryBall.list)
        {
            if(Vector3.Distance(item.transform.position, transform.position) < jumpHitRange)
            {
                Vector3 normal = (item.transform.position - transform.position);
                item.damage(new DamageData()
                {
                    sender = this,
                    damage = difficultySetting.jumpDamage,
                    type = DamageData.DamageType.Bounce,
                    direction = (item.transform.position - transform.position).normalized,
                });
            }
        }
        GameObject effect = Instantiate(groundEffect);
        effect.transform.position = transform.position;
        effect.transform.rotation = transform.rotation;
        yield return null;
        onGround = true;
        doNextAction();
    }

    IEnumerator doRotate(){
        GetComponent<Animation>().Play(animations.jumpAnimation.name);
        float timeing = animations.jumpAnimation.length;
        Quaternion target = transform.rotation * Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        float angle = Quaternion.Angle(target, transform.rotation);
        //rotate while jump
        while(timeing > 0){
            timeing -= Time.deltaTime;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target, angle/Mathf.Max(timeing, Time.deltaTime) * Time.deltaTime);
            yield return null;
        }
        // At half playback speed the clip is still playing after the rotation ends, so this waits
        // for the remaining half.
        while(GetComponent<Animation>().isPlaying){yield return null;}
        
        doNextAction();
    }

    IEnumerator doWander(){
        while(!onGround){
            yield return null;
        }
        GetComponent<Animation>().Play(animations.walkAnimation.name);
        float timeing = animations.walkAnimation.length;
        Quaternion faceForward = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion toTurn = Quaternion.Inverse(faceForward)*transform.rotation;
        Quaternion wolkTurn = Quaternion.Euler(Random.Range(-90f, 90f), 0, Random.Range(-90f, 90f));
        Quaternion target = faceForward * wolkTurn;
        Vector3 toPos = wolkTurn * Vector3.up;
        toPos.y = 0;
        Quaternion rotateBack = Quaternion.FromToRotation(Vector3.forward, toPos);

        // Same arc math as doBigJump, but the radius stays at the surface; a 60 degree walk at
        // speed 20 lasts 3 s.
        float count = Quaternion.Angle(Quaternion.identity, wolkTurn) / walkSpeed;
        float t = 0;
        bool canHit = false;
        while(t < count){
            Vector3 forward = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(faceForward*Vector3.up, target*Vector3.up), 1f) * transform.position - transform.position;
            t += Time.deltaTime;
            Quaternion current = Quaternion.Lerp(faceForward, target, t/count);
            Quaternion current2 = Quaternion.Lerp(toTurn, rotateBack, t/0.5f);
            transform.rotation = current*current2;
            transform.position = current * Vector3.up * MainData.EarthRadius;
            yield return null;
        }
        
        doNextAction();
    }

    IEnumerator doShock(){
        float t = 10f;
        Quaternion startRotate = transform.rotation;
        // Jitters the yaw by up to 10 degrees around the starting rotation every frame for 10
        // seconds, then resumes normal actions.
        while(t > 0){
            t -= Time.deltaTime;
            yield return null;
            transform.rotation = startRotate*Quaternion.Euler(0, Random.Range(-10f, 10f), 0);
        }
        yield return null;
        doNextAction();
    }

    public void damage(DamageData damageData)
    {
        //change color when damage
        RepulsiveObject r = GetComponentInChildren<RepulsiveObject>();
        // Damage is ignored once hp is at or below zero, so goDie starts only once.
        if (r && r.hp > 0)
        {
            r.damage(damageData.damage);

            if(damageData.type == DamageData.DamageType.Electric){
                Animation anim = GetComponent<Animation>();
                anim.Stop();
                if(currentCoroutine != null){
                    StopCoroutine(currentCoroutine);
                }
                // An electric hit cancels the current action and its animation; the shock then
                // hands control back through doNextAction.
                currentCoroutine = StartCoroutine(doShock());
            }

            FlashEffect.create(gameObject, 0.5f);
            //check if dead
            if(r.hp <= 0){
                // Not stored in currentCoroutine, so a later doNextAction or shock cannot stop the
                // death sequence.
                StartCoroutine("goDie");
            }
            ready2escape = true;
        }
    }

    IEnumerator goDie(){
        if(currentCoroutine != null){
            StopCoroutine(currentCoroutine);
        }
        GetComponent<Animation>().Play(animations.dieAnimation.name);
        while(GetComponent<Animation>().isPlaying){yield return null;}
        yield return new WaitForSeconds(1f);
        Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up*4f, Quaternion.identity);
        // The replacement ball uses the germany data and sits on the surface at this object's
        // direction and rotation, under the GameController's transform.
        CountryBall ball = Instantiate(Resources.Load<CountryBall>("Prefabs/CountryBall"));
        ball.setCountry(germany);
        ball.transform.position = transform.position.normalized*MainData.EarthRadius;
        ball.transform.rotation = transform.rotation;
        ball.transform.SetParent(GameController.instance.transform);
        ball.GetComponent<ShadowObject>().size = 12f;
        Destroy(gameObject);
    }

    /// <summary>
    /// Fraction of full hp left, for example 12 of 24 gives 0.5; returns 0 when no RepulsiveObject
    /// child exists.
    /// </summary>
    public float getHealthRate()
    {
        RepulsiveObject r = GetComponentInChildren<RepulsiveObject>();
        if (r == null)
        {
            return 0;
        }
        return r.hp / r.data.hp;
    }
}
