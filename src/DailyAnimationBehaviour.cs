/*
 * Offers one animation clip to a CountryBall's AI. It adds the clip to the animation list and adds
 * a weighted choice pointing to itself. When that choice is picked, doAction starts a
 * coroutine that plays the clip on the ball and yields frames while the ball plays it, then hands
 * the ball its next action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyAnimationBehaviour : AdditionalAI
{


	public AnimationClip animation;
	public float weight = 1;

	public override void addAnimation (CountryBall ball, List<AnimationClip> list)
	{
		list.Add (animation);
	}

	public override void decideAI (CountryBall ball, List<CountryBallBase.RandomChoice> list)
	{
		list.Add (new CountryBallBase.RandomChoice{ data = this, weight = weight });
	}

	public IEnumerator doWork (CountryBall ball)
	{
		ball.GetComponent<Animation> ().Play (animation.name);
		while (ball.GetComponent<Animation> ().IsPlaying (animation.name))
			yield return null;
		ball.doNextAction ();
	}

	public override Coroutine doAction (CountryBall ball)
	{
		return StartCoroutine (doWork (ball));
	}


}
