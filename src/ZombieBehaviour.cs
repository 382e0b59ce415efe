/*
 * Drives a CountryBall that has been turned into a zombie. Start interrupts the ball's running
 * coroutine and plays the transform animation with actions locked. After that, decideAI always
 * offers this behaviour, and doAction either chases the nearest innocent ball or idles for one to
 * three seconds; every path ends by calling doNextAction. A chase that reaches an innocent ball
 * bites it and asks the ZombieApocalypse to infect it. processDamage makes zombies take extra
 * damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieBehaviour : AdditionalAI, IHitFilter
{

    public ZombieApocalypse apocalypse;
    // Use this for initialization
    public void Start()
    {
        CountryBall ball = GetComponentInParent<CountryBall>();
        // Stopping the old coroutine first keeps its actions from running alongside the
        // transformation.
        if (ball.currentCoroutine != null)
        {
            ball.StopCoroutine(ball.currentCoroutine);
        }
        ball.currentCoroutine = ball.StartCoroutine(doTransform(ball));
        GameController.registerCrisis(this);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    public override void addAnimation(CountryBall ball, List<AnimationClip> list)
    {
        list.Add(apocalypse.transformAnimation);
        list.Add(apocalypse.idleAnimation);
        list.Add(apocalypse.walkAnimation);
        list.Add(apocalypse.biteAnimation);
    }

    public override void decideAI(CountryBall ball, List<CountryBall.RandomChoice> list)
    {
        list.Add(new CountryBall.RandomChoice()
        {
            data = this,
            weight = 1.0f,
            permission = 1,
        });
    }

    public override Coroutine doAction(CountryBall ball)
    {
        ball.setFace(apocalypse.zombieLook, true);

        List<CountryBall> ballList = CountryBall.getInnocentList();
        
        // Mathf.Lerp clamps its factor, so the chase chance stays between 0.4 and 0.65; at an
        // offset of 0.5 it is 0.525.
        if (ballList.Count > 0 && Random.value < Mathf.Lerp(0.4f,0.65f,GameController.instance.getLearningOffset()))
        {
            List<object[]> distanceList = new List<object[]>();

            foreach (CountryBall ball2 in ballList)
            {
                distanceList.Add(new object[]{
                    ball2,
                    Vector3.Distance(ball2.transform.position,ball.transform.position),
                });
            }
            // Sorting by ascending distance puts the nearest innocent ball first.
            distanceList.Sort(delegate(object[] x, object[] y)
            {
                return ((float)x[1]).CompareTo((float)y[1]);
            });

            return ball.StartCoroutine(doChase(ball, distanceList[0][0] as CountryBall));
        }
        else
        {
            return ball.StartCoroutine(doIdle(ball));
        }
    }

    public IEnumerator doTransform(CountryBall ball)
    {
        ball.resetPose();
        ball.actionLock = true;
        Animation anim = ball.GetComponent<Animation>();
        anim.Play(apocalypse.transformAnimation.name);

        while (anim.IsPlaying(apocalypse.transformAnimation.name))
        {
            yield return null;
        }
        ball.actionLock = false;
        ball.doNextAction();
    }

    public IEnumerator doIdle(CountryBall ball)
    {
        Animation anim = ball.GetComponent<Animation>();
        if (!anim.IsPlaying(apocalypse.idleAnimation.name))
        {
            anim.Play(apocalypse.idleAnimation.name);
            // Idle starts at a random point in the clip, and only when it was not already playing.
            anim[apocalypse.idleAnimation.name].normalizedTime = Random.value;
        }
        yield return new WaitForSeconds(Random.Range(1f, 3f));

        ball.doNextAction();
    }

    public IEnumerator doChase(CountryBall ball, CountryBall target)
    {
        Animation anim = ball.GetComponent<Animation>();
        anim.Play(apocalypse.walkAnimation.name);

        yield return null;

        float maxDuration = 4;
        float t = 0;
        CountryBall victim = null;
        
        while (t < maxDuration)
        {
            if (target == null)
            {
                break;
            }

            // zombieBase turns world up onto the zombie's position direction, giving its local
            // surface frame on the planet.
            Quaternion zombieBase = Quaternion.FromToRotation(Vector3.up, ball.transform.position);

            Quaternion nextAxis = Quaternion.Inverse(zombieBase) * ball.transform.rotation;
            Quaternion targetAxis = Quaternion.FromToRotation(Vector3.up, target.transform.position);
            // The target's direction in the zombie's surface frame, flattened to y = 0, gives the
            // heading to face.
            Vector3 deltaDirection = Quaternion.Inverse(zombieBase) * targetAxis * Vector3.up; ;
            deltaDirection.y = 0;
            Quaternion nextRot = Quaternion.FromToRotation(Vector3.forward, deltaDirection);

            // nextPos is the step that turning the position one degree toward the target would
            // give. It is used only as the forward direction for the blocking test.
            Vector3 nextPos = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation((zombieBase * Vector3.up), (targetAxis * Vector3.up)), 1) * transform.position - transform.position;

            bool isHit = false;
            foreach (CountryBall ball2 in CountryBall.list)
            {
                if (ball == this)
                {
                    continue;
                }
                // Within 12 units, an innocent ball becomes the victim. Any other ball blocks only
                // if it lies ahead, with a dot product above 0.2. A ball at the zombie's own
                // position gives a zero vector and a dot of 0, so it never blocks.
                if (Vector3.Distance(ball2.transform.position,transform.position) < 12)
                {
                    if (ball2.isInnocent())
                    {
                        victim = ball2;
                        break;
                    }
                    else
                    {
                        if (Vector3.Dot((ball2.transform.position - transform.position).normalized, nextPos.normalized) > 0.2f)
                        {
                            isHit = true;
                            break;
                        }
                    }
                }
            }

            if (victim
                || isHit
                )
            {
                break;
            }

            t += Time.deltaTime;

            // Moves at most 8 degrees of arc per second and turns at most 180 degrees per second,
            // then keeps the position on the surface at EarthRadius.
            Quaternion curAngle = Quaternion.RotateTowards(zombieBase, targetAxis, Time.deltaTime * 8);
            Quaternion curRot = Quaternion.RotateTowards(nextAxis, nextRot, Time.deltaTime * 180);
            transform.rotation = curAngle * curRot;

            transform.position = curAngle * Vector3.up * MainData.EarthRadius;

            yield return null;
        }

        if (victim)
        {
            transform.rotation = Quaternion.FromToRotation(Vector3.up,ball.transform.position) * CountryBall.faceTo(transform, victim.transform);
            anim.Play(apocalypse.biteAnimation.name);
            MusicSoundController.playSound(apocalypse.attackSFX);
            // The bite lands after 0.3 seconds, and the victim may have been destroyed meanwhile,
            // hence the second null check.
            yield return new WaitForSeconds(0.3f);

            if (victim != null)
            {
                apocalypse.createZombie(victim);
            }

            // Waits for all animation on the object to stop before handing control back.
            while (GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }
        }

        ball.doNextAction();
    }

    public void processDamage(DamageData damageData)
    {
        // Zombies take half again as much damage, so 5 becomes 7.5.
        damageData.damage *= 1.5f;
        damageData.sin = 0;
    }
}
