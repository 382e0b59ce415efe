/*
 * A ball character lives on the surface of a sphere and runs one action coroutine at a time. Each
 * action ends by calling doNextAction, which stops the current coroutine, builds weighted choices
 * that AdditionalAI children can extend, keeps only the highest-permission ones and starts the
 * winner. damage runs hit filters and may interrupt the running action with a shock, bounce or
 * press reaction. It then either passes damage to a RepulsiveObject child or lowers hp, which
 * drives the face texture, the play-dead state and finally death into a corpse. currentCoroutine,
 * actionLock and freeFalling are shared by all of these paths.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CountryBall : CountryBallBase, IHittable
{
    /// <summary>
    /// Registry of enabled balls: OnEnable adds and OnDisable removes, so destroyed or disabled
    /// balls drop out; doWander scans it for neighbours.
    /// </summary>
    public static List<CountryBall> list = new List<CountryBall>();

	/// <summary>
	/// Returns a fresh list, so callers can change it without touching the registry.
	/// </summary>
	public static List<CountryBall> getInnocentList() {
		List<CountryBall> ret = new List<CountryBall>();
		
		foreach (CountryBall ball in list) {
			if (ball.isInnocent()) {
				ret.Add(ball);
			}
		}
		
		return ret;
	}

	/// <summary>
	/// GetComponentInChildren also searches this object itself, so a RepulsiveObject or
	/// ZombieBehaviour on the ball or any child makes it not innocent.
	/// </summary>
	public bool isInnocent() {
		if (GetComponentInChildren<RepulsiveObject>()) {
			return false;
		}

		if (GetComponentInChildren<ZombieBehaviour>()) {
			return false;
		}
		
		return true;
	}
	
    /// <summary>
    /// The private constructor means instances can only be created from inside CountryBall.
    /// </summary>
    public class Action
    {
        public bool skippable = false;
        public Dictionary<string, object> data = new Dictionary<string, object>();
        public string func;

        private Action()
        {
        }
    }

    /// <summary>
    /// Clips assigned in the inspector; updateAnimation makes the Animation component hold exactly
    /// these plus any clips added by AdditionalAI children.
    /// </summary>
    [System.Serializable]
    public class Animations
    {
        public AnimationClip[] idleAnimations;
        public AnimationClip walkAnimation;
        public AnimationClip jumpAnimation;
        public AnimationClip pressAnimation;
        public AnimationClip hitAnimation;
    }

    public Animations animations;
    [System.NonSerialized]
    public Coroutine currentCoroutine;
    [System.NonSerialized]
    public bool actionLock;
    private bool isDead = false;
    /// <summary>
    /// Once set through setFace(texture, true) it overrides every later face; calling it again with
    /// null and true clears it.
    /// </summary>
    private Texture permanentFace = null;
    /// <summary>
    /// While true, Update tumbles the "bottom" child and damage returns immediately.
    /// </summary>
    private bool freeFalling = false;
    private Quaternion freeFallingRotation;

    [System.NonSerialized]
    public float hp;

    /// <summary>
    /// hp above hpInjury shows a normal face, between hpDead and hpInjury an injured one, and below
    /// hpDead the only choice is doPlayDead; below zero the ball dies.
    /// </summary>
    public float hpMax = 10;
    public float hpInjury = 6;
    public float hpDead = 3;
    public float hpRecover = 1;

    public Corpse corpseSource;

    /// <summary>
    /// Clips are synced here so they exist before OnEnable starts the first action.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        hp = hpMax;
        updateAnimation();
    }

    void Update()
    {
        // Regenerates 0.2 per second, so climbing from 3 to 10 takes 35 s; the last frame can
        // leave hp slightly above hpMax.
        if (hp < hpMax) {
            hp += Time.deltaTime * 0.2f;
        }

        if (freeFalling) {
            Transform bottom = transform.FindChild("bottom");
            Transform look = bottom.FindChild("center");
            Vector3 lookLocalPosition = transform.InverseTransformPoint(look.position);

            // Each frame takes a step of at most 360*deltaTime degrees toward freeFallingRotation
            // and applies it on top of the current pose, so the bottom keeps spinning instead of
            // settling.
            Quaternion rot = Quaternion.RotateTowards(Quaternion.identity, freeFallingRotation, 360 * Time.deltaTime);

            bottom.localRotation = rot * bottom.localRotation;
            // Rotating the offset from the pivot and adding the pivot back keeps the "center"
            // point fixed while "bottom" turns around it.
            bottom.localPosition = rot * (bottom.localPosition - lookLocalPosition) + lookLocalPosition;
        }
    }

    void OnEnable()
    {
        list.Add(this);
        // Every ball starts its action chain with a short wait.
        currentCoroutine = StartCoroutine("doWait");
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    /// <summary>
    /// Syncs clips as a set difference: states already wanted are struck from enableList, unwanted
    /// ones go to disableList, then the rest are added. For example, with idleA and old present and
    /// idleA and walk wanted, walk is added and old is removed.
    /// </summary>
    public void updateAnimation()
    {
        List<AnimationClip> enableList = new List<AnimationClip>();
        List<AnimationClip> disableList = new List<AnimationClip>();

        enableList.AddRange(animations.idleAnimations);

        if (animations.walkAnimation) {
            enableList.Add(animations.walkAnimation);
        }

        if (animations.jumpAnimation) {
            enableList.Add(animations.jumpAnimation);
        }

        if (animations.pressAnimation) {
            enableList.Add(animations.pressAnimation);
        }

        if (animations.hitAnimation) {
            enableList.Add(animations.hitAnimation);
        }

        // The true argument includes inactive children, so their clips are registered too.
        foreach (AdditionalAI ai in GetComponentsInChildren<AdditionalAI>(true)) {
            ai.addAnimation(this, enableList);
        }

        Animation anim = GetComponent<Animation>();
        foreach (AnimationState state in anim) {
            if (enableList.Contains(state.clip)) {
                enableList.Remove(state.clip);
            } else {
                disableList.Add(state.clip);
            }
        }

        // Adding and removing happen after the enumeration, so the states being iterated are not
        // changed mid-loop.
        foreach (AnimationClip clip in enableList) {
            anim.AddClip(clip, clip.name);
        }

        foreach (AnimationClip clip in disableList) {
            anim.RemoveClip(clip);
        }
    }

    /// <summary>
    /// Only RepulsiveObjects on this object itself are checked; one tied to an ObjectData of the
    /// same type goes, and a Full object removes all of them.
    /// </summary>
    public override void setObject(ObjectData data)
    {
        foreach (RepulsiveObject repulsiveObject in GetComponents<RepulsiveObject>()) {
            if (repulsiveObject.relative is ObjectData) {
                ObjectData dataToRemove = repulsiveObject.relative as ObjectData;
                
                if (dataToRemove.objectType == data.objectType || data.objectType == ObjectData.ObjectType.Full) {
                    Destroy(repulsiveObject);
                }
            }
        }

        base.setObject(data);
        // Refreshed after the base call so AdditionalAI children present after the change can
        // contribute clips.
        updateAnimation();
    }

    public virtual void removeObject(ObjectData.ObjectType objectType)
    {
        // A Full decoration is the default target; Decoration and Tool replace it, and any other
        // type keeps it.
        ObjectData data = null;
        if (decoration && decoration.objectType == ObjectData.ObjectType.Full) {
            data = decoration;
        }

        if (objectType == ObjectData.ObjectType.Decoration) {
            data = decoration;
        } else if (objectType == ObjectData.ObjectType.Tool) {
            data = toolInHand;
        }

        foreach (RepulsiveObject repulsiveObject in GetComponents<RepulsiveObject>()) {
            if (repulsiveObject.relative is ObjectData && repulsiveObject.relative == data) {
                Destroy(repulsiveObject);
            }
        }

        base.removeObject(objectType);
    }

    /// <summary>
    /// Called at the end of every action coroutine, so actions chain without end; the lock, free
    /// fall and pose are reset first so no earlier action's state leaks into the next.
    /// </summary>
    public void doNextAction()
    {
        actionLock = false;
        if (currentCoroutine != null) {
            StopCoroutine(currentCoroutine);
        }
        freeFalling = false;
        resetPose();

        List<RandomChoice> randomChoices = new List<RandomChoice>();

		// Below hpDead only playing dead is offered; otherwise the weights total 3.3.
		if (hp < hpDead) {
			randomChoices.Add(new RandomChoice()
			                  {
				name = "doPlayDead",
				weight = 1,
			});
		} else {
	        randomChoices.Add(new RandomChoice()
	        {
	            name = "doIdle",
	            weight = 1
	        });

	        randomChoices.Add(new RandomChoice()
	        {
	            name = "doWait",
	            weight = 0.5f
	        });

	        randomChoices.Add(new RandomChoice()
	        {
	            name = "doRotate",
	            weight = 0.8f
	        });

	        randomChoices.Add(new RandomChoice()
	        {
	            name = "doWander",
	            weight = 1
	        });
		}

        // AdditionalAI children may add their own choices or change these.
        foreach (AdditionalAI ai in GetComponentsInChildren<AdditionalAI>(true)) {
            ai.decideAI(this, randomChoices);
        }

        {
            // maxPermission starts at 0. If an AI adds a choice with permission 2 while the rest
            // have 0, only that choice survives.
            float maxPermission = 0;
            foreach (RandomChoice choice in randomChoices) {
                if (choice.permission > maxPermission) {
                    maxPermission = choice.permission;
                }
            }

            for (int i = 0; i < randomChoices.Count; i++) {
                if (randomChoices[i].permission != maxPermission) {
                    randomChoices.RemoveAt(i);
                    // Steps back so the element shifted into the removed slot is checked too.
                    i--;
                }
            }
        }

        float totalWeight = 0;
        foreach (RandomChoice choice in randomChoices) {
            totalWeight += choice.weight;
        }

        // Roulette pick: with weights 1, 0.5, 0.8 and 1 and a roll of 1.2, subtracting 1 leaves
        // 0.2 and subtracting 0.5 goes below zero, so doWait wins; a roll of 0 picks the first
        // choice.
        float random = Random.Range(0, totalWeight);
        RandomChoice chosenOne = null;
        foreach (RandomChoice choice in randomChoices) {
            random -= choice.weight;
            if (random <= 0) {
                chosenOne = choice;
                break;
            }
        }

        if (chosenOne.name == "doIdle") {
            currentCoroutine = StartCoroutine("doIdle");
        } else if (chosenOne.name == "doRotate") {
            currentCoroutine = StartCoroutine("doRotate");
        } else if (chosenOne.name == "doWander") {
            currentCoroutine = StartCoroutine("doWander");
        } else if (chosenOne.name == "doPlayDead") {
            currentCoroutine = StartCoroutine("doPlayDead");
        } else if (chosenOne.data is AdditionalAI) {
            currentCoroutine = (chosenOne.data as AdditionalAI).doAction(this);
        } else {
            currentCoroutine = StartCoroutine("doWait");
        }
    }

    IEnumerator doPlayDead()
    {
        // Polls each frame until regeneration lifts hp above hpDead; from hp 1 that takes about 10
        // s. setFace then replaces the dead face with the hp-based default.
        while (true) {
            if (hp > hpDead) {
                setFace();
                doNextAction();
                break;
            }
            yield return null;
        }
    }

    IEnumerator doWait()
    {
        yield return new WaitForSeconds(Random.Range(0.5f, 1.2f));
        doNextAction();
    }

    IEnumerator doIdle()
    {
        // The int Random.Range excludes its upper bound, so any idle clip index is valid.
        GetComponent<Animation>().Play(animations.idleAnimations[Random.Range(0, animations.idleAnimations.Length)].name);
        while (GetComponent<Animation>().isPlaying) {
            yield return null;
        }
        // Waits for the Animation to stop playing anything, plus one more frame.
        yield return null;
        doNextAction();
    }

    IEnumerator doRotate()
    {
        GetComponent<Animation>().Play(animations.jumpAnimation.name);

        float length = animations.jumpAnimation.length;

        // Quaternion.Angle is at most 180, so a 270° yaw becomes a 90° turn the other way.
        Quaternion target = transform.rotation * Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        float angleLeft = Quaternion.Angle(target, transform.rotation);

        while (length > 0) {
            length -= Time.deltaTime;

            // The step spreads the remaining angle over the remaining clip time, for example 90°
            // over 1 s at 0.02 s frames turns 1.8° per frame; Max keeps the divisor positive on
            // the last frame.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target, angleLeft / Mathf.Max(length, Time.deltaTime) * Time.deltaTime);

            yield return null;
        }

        while (GetComponent<Animation>().isPlaying) {
            yield return null;
        }

        doNextAction();
    }

    IEnumerator doWander()
    {
        yield return null;

        GetComponent<Animation>().Play(animations.walkAnimation.name);

        float length = animations.walkAnimation.length;

        // positionRot maps up to the ball's direction from the sphere centre, and
        // targetRelativeRot is the ball's orientation in that surface frame.
        Quaternion positionRot = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion targetRelativeRot = Quaternion.Inverse(positionRot) * transform.rotation;

        // Random tilt of up to 90° about X and Z sets the destination, expressed relative to the
        // current position.
        Quaternion target = Quaternion.Euler(Random.Range(-90f, 90f), 0, Random.Range(-90f, 90f));
        Quaternion targetAbsoluteRot = positionRot * target;

        // The destination's up direction, flattened onto the horizontal plane, gives the heading
        // to face while walking.
        Vector3 targetLookPoint = target * Vector3.up;
        targetLookPoint.y = 0;
        Quaternion targetLookRot = Quaternion.FromToRotation(Vector3.forward, targetLookPoint);

        // Used as a duration in seconds: a 60° trip takes 6 s.
        float totalAngle = Quaternion.Angle(Quaternion.identity, target) / 10;

        float timeLeft = 0;
        bool hasOthers = false;

        while (timeLeft < totalAngle) {
            // Displacement a 1° step toward the destination would cause, giving the direction of
            // travel.
            Vector3 thisPosition = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(positionRot * Vector3.up, targetAbsoluteRot * Vector3.up), 1) * transform.position - transform.position;
            foreach (CountryBall other in list) {
                if (other == this) {
                    continue;
                }
                if (Vector3.Distance(other.transform.position, transform.position) < 12) {
                    // Another ball within 12 units whose direction lies within about 78° of travel
                    // (dot above 0.2) ends the walk early.
                    if (Vector3.Dot((other.transform.position - transform.position).normalized, thisPosition.normalized) > 0.2f) {
                        hasOthers = true;
                        break;
                    }
                }
            }

            if (hasOthers) {
                break;
            }

            timeLeft += Time.deltaTime;

            Quaternion currentPositionRot = Quaternion.Lerp(positionRot, targetAbsoluteRot, timeLeft / totalAngle);
            // Lerp clamps its factor, so the heading finishes turning within 0.5 s while the
            // position keeps moving along the sphere.
            Quaternion currentLookRot = Quaternion.Lerp(targetRelativeRot, targetLookRot, timeLeft / 0.5f);
            transform.rotation = currentPositionRot * currentLookRot;
            transform.position = currentPositionRot * Vector3.up * MainData.EarthRadius;

            yield return null;
        }

        doNextAction();
    }

    IEnumerator doShock()
    {
        // Ten seconds of shaking, each frame using a random yaw of up to 10° around the starting
        // rotation.
        float length = 10;

        resetPose();
        Quaternion initRot = transform.rotation;

        setFace(Resources.Load<Texture2D>("eyes/shocked"));

        while (length > 0) {
            length -= Time.deltaTime;

            yield return null;

            transform.rotation = initRot * Quaternion.Euler(0, Random.Range(-10f, 10f), 0);
        }

        yield return null;

        doNextAction();
    }

    IEnumerator doBounceOut(DamageData damage)
    {
        // Both flags block interruptions: actionLock stops damage from switching actions and
        // freeFalling makes damage return at once.
        actionLock = true;
        freeFalling = true;
        freeFallingRotation = Quaternion.FromToRotation(Vector3.up, Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward);

        setFace(Resources.Load<Texture2D>("eyes/shocked"));

        Quaternion positionRot = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion targetRelativeRot = Quaternion.Inverse(positionRot) * transform.rotation;

        // The flight turns targetAngle degrees around the sphere about an axis perpendicular to
        // the position and hit direction; damage 10 gives 72° over 2.5 s, peaking at 36°.
        float targetAngle = damage.damage * 7.2f;
        float time = damage.damage / 4;
        Vector3 rotateAxis = Vector3.Cross(transform.position, damage.direction);
        Vector3 from = transform.position;
        Vector3 through = Quaternion.AngleAxis(targetAngle / 2, rotateAxis) * transform.position;
        Vector3 to = Quaternion.AngleAxis(targetAngle / 2, rotateAxis) * through;

        // The midpoint is raised 2 units above the surface and the landing point is placed on it.
        through = through.normalized * (MainData.EarthRadius + 2);
        to = to.normalized * MainData.EarthRadius;

        Vector3 rotateByTime = Random.rotation * Vector3.forward;

        float timeLeft = 0;
        while (timeLeft < time) {
            timeLeft += Time.deltaTime;

            float offsetAngle = 360 - Vector3.Angle(from - through, to - through);
            Vector3 rotateAxisNew = Vector3.Cross(to - through, from - through);

            // The position sweeps an arc of a circle centred on through, by a fraction of 360°
            // minus the angle between the two offsets.
            transform.position = Quaternion.AngleAxis(offsetAngle * timeLeft / time, rotateAxisNew) * (from - through) + through;
            // Keeps the ball's orientation relative to the local surface normal as it moves.
            transform.rotation = Quaternion.FromToRotation(Vector3.up, transform.position) * targetRelativeRot;

            yield return null;
        }

        // Snaps to the landing point because the last frame can overshoot the planned time.
        transform.position = to;

        freeFalling = false;

        resetPose();

        actionLock = false;
        doNextAction();
    }

    IEnumerator waitAnimation(AnimationState animationState)
    {
        Animation animation = GetComponent<Animation>();
        // Polls the specific clip, not any animation, before moving on.
        while (animation.IsPlaying(animationState.clip.name)) {
            yield return null;
        }

        doNextAction();
    }

    public void damage(DamageData damageData)
    {
        if (isDead) {
            return;
        }

        if (freeFalling) {
            return;
        }

        if (damageData.sender == null)
        {
            // Damage with no sender always gets a sin of 0.02, whatever value it carried.
            damageData.sin = 0.02f;
        }

        // Filters on this object or its children may change the data, or mark it used so no
        // reaction is played.
        foreach (IHitFilter filter in GetComponentsInChildren(typeof (IHitFilter))) {
            filter.processDamage(damageData);
        }

        if (!actionLock && !damageData.used) {
            // Kills DOTween tweens on this transform so they do not fight the new motion.
            transform.DOKill();

            if (damageData.type == DamageData.DamageType.Electric) {
                Animation animation = GetComponent<Animation>();
                animation.Stop();
                if (currentCoroutine != null) {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(doShock());
            } else if (damageData.type == DamageData.DamageType.Bounce) {
                Animation animation = GetComponent<Animation>();
                animation.Stop();
                if (currentCoroutine != null) {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(doBounceOut(damageData));
            } else {
                Animation animation = GetComponent<Animation>();
                animation.Play(animations.pressAnimation.name);
                // Rewinds to 0 so repeated hits replay the press clip from its start.
                animation[animations.pressAnimation.name].time = 0;
                if (currentCoroutine != null) {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(waitAnimation(GetComponent<Animation>()[animations.pressAnimation.name]));
            }
        }

        RepulsiveObject repulsiveObject = GetComponentInChildren<RepulsiveObject>();
        // With a RepulsiveObject present, hp is left untouched and the object only takes damage
        // that has no sender.
        if (repulsiveObject) {
            if (damageData.sender == null) {
                repulsiveObject.damage(damageData.damage);
            }
        } else {
            // The happiness penalty applies only while hp is above hpDead: 0.02 when sin is
            // positive, otherwise 0.01.
            if (hp > hpDead && !damageData.ignoreHappiness) {
                if (damageData.sin > 0) {
                    GameController.instance.happiness -= 0.02f;
                    TempData.current.recordPlayerDepression(damageData.sin);
                } else {
                    GameController.instance.happiness -= 0.01f;
                }
            }
            hp -= damageData.damage;
            // For example, hp 4 and damage 5 leave -1, so the ball dies; a kill is recorded only
            // when there is no sender.
            if (hp < 0) {
                if (damageData.sender == null) {
                    GameController.instance.lastCountryKillTime = Time.time;
                    TempData.current.innocentKillRecord++;
                }
                die();
            }
        }
    }

    public void die()
    {
        // Stops the action on every call; the isDead guard keeps goDie from running twice.
        if (currentCoroutine != null) {
            StopCoroutine(currentCoroutine);
        }

        if (isDead) {
            return;
        }

        isDead = true;
        StartCoroutine("goDie");
    }

    IEnumerator goDie()
    {
        yield return null;

        // Smoke spawns 4 units along the ball's up and the corpse lands on the sphere surface with
        // the same rotation; destroying the ball disables it, which removes it from the list.
        Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up * 4, Quaternion.identity);
        Corpse corpse = Instantiate(corpseSource);
        corpse.transform.position = transform.position.normalized * MainData.EarthRadius;
        corpse.transform.rotation = transform.rotation;
        Destroy(gameObject);
    }

    public void setFaceForAnimation(Texture texture = null)
    {
        // Passes on with permanent false, so permanentFace and the hp-based default still apply.
        setFace(texture);
    }

    public override void setFace(Texture texture = null)
    {
        // Sends base-class calls through the two-argument version so the permanent face and hp
        // rules are kept.
        setFace(texture, false);
    }

    public void setFace(Texture texture, bool permanent)
    {
        if (permanent) {
            permanentFace = texture;
        }

        // Precedence is the permanent face, then the given texture, then a default chosen from hp.
        if (permanentFace) {
            texture = permanentFace;
        }

        if (texture == null) {
            if (hp > hpInjury) {
                // When happiness is below 0.5, a healthy ball picks a random face among the three.
                if (GameController.instance.happiness < 0.5f) {
                    string[] faceTextures = {
                        "eyes/normal",
                        "eyes/angry",
                        "eyes/sad",
                    };
                    texture = Resources.Load<Texture2D>(faceTextures[Random.Range(0, faceTextures.Length)]);
                } else {
                    texture = Resources.Load<Texture2D>("eyes/normal");
                }
            } else if (hp > hpDead) {
                texture = Resources.Load<Texture2D>("eyes/injury");
            } else {
                texture = Resources.Load<Texture2D>("eyes/dead");
            }
        }

        base.setFace(texture);
    }

    public void animationMessage(string msg)
    {
        // Forwards an animation event string by SendMessage to every AdditionalAI child, inactive
        // ones included.
        foreach (AdditionalAI ai in GetComponentsInChildren<AdditionalAI>(true)) {
            ai.SendMessage("animationMessage", msg);
        }
    }

    public static Quaternion faceTo(Transform target, Transform look)
    {
        // The result is expressed in the target's surface frame: it turns forward toward the look
        // object's position flattened onto that frame's horizontal plane, like targetLookRot in
        // doWander.
        Quaternion positionRot = Quaternion.FromToRotation(Vector3.up, target.position);
        Quaternion targetRelativeRot = Quaternion.Inverse(positionRot) * target.rotation;

        Quaternion lookPositionRot = Quaternion.FromToRotation(Vector3.up, look.position);
        Vector3 targetLookPoint = Quaternion.Inverse(positionRot) * lookPositionRot * Vector3.up;
        targetLookPoint.y = 0;
        Quaternion targetLookRot = Quaternion.FromToRotation(Vector3.forward, targetLookPoint);

        return targetLookRot;
    }

    public float getHealthRate()
    {
        // For example, hp 5 with hpMax 10 gives 0.5; regeneration overshoot can push it slightly
        // above 1.
        return hp / hpMax;
    }
}
