/*
 * Gives a CountryBall a nuke that it throws in an arc over the planet after a wait. Update
 * advances a timer until the throw, and two seconds before waitDuration the carrier speaks once.
 * Once the wait is over, decideAI offers the throw to the ball's AI. doAction runs doWork, which
 * plays the throw animation, clones this component's object and sends the clone flying with
 * throwNuke, while the original goes with the ball's tool. The clone's doThrow moves it along the
 * arc, then explodes, damaging balls near the landing point and lowering happiness.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyNuke : AdditionalAI
{
    public CrisisData data;
    public AnimationClip throwAnimation;
    private float timer;
    private bool waitMessage;
    private bool isThrown;
    private bool spoken;
    public string speakKey;
    public GameObject explosionSource;
    public float throwheight = 10;
    public float throwDistance = 90;
    public float throwDuration = 2;
    public float waitDuration = 20;
    public float effectiveRadius = 25;
    public float damage = 5;
    public float happiness = 0.05f;

    public string[] speaks = new string[]{
        "Let's get mad.",
    };
    // Use this for initialization
    void Start()
    {
        GameController.registerCrisis(this);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    void Update()
    {
        // The timer only advances before the throw; throwNuke sets isThrown on the flying clone.
        if (!isThrown)
        {
            timer += Time.deltaTime * GameController.instance.getLearningLerp(0.1f, 1f);
        }
        if (timer > waitDuration-2 && !spoken)
        {
            CountryBall ball = GetComponentInParent<CountryBall>();
            var list = new List<string>();
            list.AddRange(TextManager.GetList(data.name, "enemy", "common"));
            list.AddRange(TextManager.GetList(data.name, "enemy", ball.getCountry().name));

            GameController.instance.countrySpeak(ball, list[Random.Range(0, list.Count)]);
            spoken = true;
        }
    }

    public override void addAnimation(CountryBall ball, List<AnimationClip> list)
    {
        list.Add(throwAnimation);
    }

    public override void decideAI(CountryBall ball, List<CountryBall.RandomChoice> list)
    {
        // The throw is offered only after the wait has run out; before that this component adds no
        // choice to the ball's AI.
        if (timer > waitDuration)
        {
            list.Add(new CountryBall.RandomChoice()
            {
                data = this,
                weight = 1.0f,
                permission = 1,
            });
        }
    }

    public override Coroutine doAction(CountryBall ball)
    {
        return StartCoroutine(doWork(ball));
    }

    public IEnumerator doWork(CountryBall ball)
    {
        Animation anim = ball.GetComponent<Animation>();
        anim.Play(throwAnimation.name);
        waitMessage = true;

        // Waits until the throw animation ends or animationMessage clears waitMessage, whichever
        // comes first.
        while (waitMessage&& anim.IsPlaying(throwAnimation.name))
        {
            yield return null;
        }

        // The clone does the flight, because the original is removed from the ball with its tool
        // below.
        EnemyNuke nuke = Instantiate(this);

        ShadowObject shadow = nuke.gameObject.AddComponent<ShadowObject>();
        shadow.size = 5;

        nuke.transform.position = transform.position;
        nuke.transform.rotation = transform.rotation;
        nuke.transform.localScale = Vector3.one;
        nuke.throwNuke(ball);

        ball.removeObject(ObjectData.ObjectType.Tool);
        ball.doNextAction();
    }


    public void throwNuke(CountryBall ball)
    {
        isThrown = true;
        StartCoroutine(doThrow(ball));
    }

    public IEnumerator doThrow(CountryBall ball)
    {
        Vector3 startPoint = transform.position;
        // With the default throwDistance of 90, targetPoint is the start turned 45 degrees about
        // the thrower's right axis, and endPoint is turned a further 45, for 90 degrees in all.
        Vector3 targetPoint = Quaternion.AngleAxis(throwDistance / 2, ball.transform.right) * transform.position;
        Vector3 endPoint = Quaternion.AngleAxis(throwDistance / 2, ball.transform.right) * targetPoint;

        // The pivot is pulled inside the planet to 0.8 of EarthRadius, and the landing point is
        // placed on the surface.
        targetPoint = targetPoint.normalized*MainData.EarthRadius*0.8f;
        endPoint = endPoint.normalized*MainData.EarthRadius;

        Vector3 randDir = Random.rotation*Vector3.forward;

        float t = 0;
        while (t < throwDuration)
        {
            t += Time.deltaTime;
            // Each frame, the start spoke from the pivot is turned around it by the fraction t /
            // throwDuration of 360 minus the angle between the start and end spokes.
            float offset = 360 - Vector3.Angle(startPoint - targetPoint, endPoint - targetPoint);

            Vector3 rotAxis = Vector3.Cross(endPoint - targetPoint, startPoint - targetPoint);
            transform.position = Quaternion.AngleAxis(offset * t / throwDuration, rotAxis) * (startPoint - targetPoint) + targetPoint;
            // Spins the nuke one full turn per second about a random axis, picked once per throw.
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * 360, randDir) * transform.rotation;
            yield return null;
        }

        GameObject explosion = Instantiate(explosionSource);
        // Points the explosion's up axis from the planet centre through the nuke, then places it
        // there.
        explosion.transform.position = explosion.transform.up = transform.position;
        // Destroy takes effect at the end of the frame, so the loop below can still read this
        // transform.
        Destroy(gameObject);
        foreach (CountryBall ball2 in CountryBall.list)
        {

            // Range is measured from endPoint, while the push direction uses the nuke's last
            // position.
            if (Vector3.Distance(ball2.transform.position, endPoint) < effectiveRadius)
            {
                ball2.damage(new DamageData()
                {
                    damage = damage,
                    sender = ball,
                    type = DamageData.DamageType.Bounce,
                    direction = (ball2.transform.position - transform.position).normalized,
                });
            }
        }
        GameController.instance.happiness -= happiness;
        ball.doNextAction();
    }

    /// <summary>
    /// Clears waitMessage so doWork stops waiting on the throw animation.
    /// </summary>
    public void animationMessage(string msg)
    {
        waitMessage = false;
    }
}
