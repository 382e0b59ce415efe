/*
 * Plays animations for a country ball on the upper panel. On enable it starts a loop that waits or
 * plays a random idle clip, then picks the next step. Public methods interrupt that loop with key
 * up, key down or remote-control animations. Only one coroutine is tracked in currentCoroutine,
 * and each public method stops it before starting its own by name. The key up and key down
 * coroutines never finish, so the idle loop resumes only when doIdleAnimation is called again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpperPanelCountryBall : CountryBallBase
{
	public Animations animations;
	public GameObject[] equipmentsForAnimation;

	private Coroutine currentCoroutine;

	[System.Serializable]
	public class Animations{
		public AnimationClip[] idleAnimations;
		public AnimationClip keyUp;
		public AnimationClip keyDown;
		public AnimationClip remotePick;
		public AnimationClip remoteControl;
	}

	public bool isPlayer = false;

	protected override void Awake ()
	{
		base.Awake ();
	}

	void OnEnable(){
		doIdleAnimation ();
	}

	void doNextAction(){
		resetPose ();
		List<RandomChoice> loopActions = new List<RandomChoice> ();

		loopActions.Add (new RandomChoice{ name = "doIdle", weight = 1f });
		loopActions.Add (new RandomChoice{ name = "doWait", weight = 0.5f});

		loopActions.Add (new RandomChoice{ name = "doRotate", weight = 0.8f});
		loopActions.Add (new RandomChoice{ name = "doWander", weight = 1f});

	
		float totalWeight = 0f;
		foreach (var action in loopActions) {
			totalWeight += action.weight;
		}

		// Weighted pick over a total of 3.3. For example, 1.2 minus 1 leaves 0.2, then minus 0.5
		// leaves -0.3, so doWait is chosen.
		float selected = Random.Range (0f, totalWeight);
		RandomChoice selectedChoice = null;
		foreach (var action in loopActions) {
			selected -= action.weight;
			if (selected <= 0f) {
				selectedChoice = action;
				break;
			}
		}

		// Any choice other than doIdle, including doRotate and doWander, starts doWait.
		if(selectedChoice.name == "doIdle")
			currentCoroutine = StartCoroutine ("doIdle");
		else
			currentCoroutine = StartCoroutine ("doWait");

			
	}

	public override void updateDisplay ()
	{
		base.updateDisplay ();

		// Unparenting first removes each extra from the hierarchy at once, because Destroy only
		// takes effect at the end of the frame.
		foreach (var extra in extras) {
			extra.transform.parent = null;
			Destroy (extra);
		}
		extras.Clear ();
	}


	IEnumerator doWait(){
		yield return new WaitForSeconds (Random.Range(0.5f, 1.2f));
		doNextAction ();
	}

	IEnumerator doIdle(){
		var anim = GetComponent<Animation> ();
		// The integer Random.Range excludes its upper bound, so the index is always valid; an
		// empty clip array throws here.
		anim.Play (animations.idleAnimations [Random.Range (0, animations.idleAnimations.Length)].name);


		while (true) {
			// Checks every frame until the clip stops, then continues the loop through
			// doNextAction.
			if (anim.isPlaying == false) {
				doNextAction ();
				break;
			} else {
				yield return null;
			}
		}
	}
	IEnumerator doRemoteControl(){
		// Waits for any clip still playing to end before remotePick, then plays remoteControl
		// after remotePick ends.
		for(;;){
			var anim = GetComponent<Animation> ();
			if (anim.isPlaying == false) {
				anim.Play (animations.remotePick.name);
				break;
			}
			yield return null;
		}
		var anim2 = GetComponent<Animation> ();
		while (true) {
			if (anim2.isPlaying == false) {
				anim2.Play (animations.remoteControl.name);
				break;
			} else {
				yield return null;
			}
		}
		yield return null;
	}
	IEnumerator doKeyUp(){
		for(;;){
			var anim = GetComponent<Animation> ();
			if (anim.isPlaying == false) {
				anim.Play (animations.keyUp.name);
				break;
			}
			yield return null;
		}
		// Keeps the coroutine alive to hold the pose until another method stops it.
		while (true) {
			yield return null;
		}
	}
	IEnumerator doKeyDown(){
		for(;;){
			var anim = GetComponent<Animation> ();
			if (anim.isPlaying == false) {
				anim.Play (animations.keyDown.name);
				break;
			}
			yield return null;
		}
		while (true) {
			yield return null;
		}
	}
	public void doRemotePickAnimation(){
		foreach (var obj in equipmentsForAnimation) {
			obj.SetActive (false);
		}
		resetPose ();
		if(currentCoroutine != null)
			StopCoroutine (currentCoroutine);
		currentCoroutine = StartCoroutine ("doRemoteControl");
	}

	public void doKeyUpAnimation(){
		foreach (var obj in equipmentsForAnimation) {
			obj.SetActive (false);
		}
		resetPose ();
		if(currentCoroutine != null)
			StopCoroutine (currentCoroutine);
		currentCoroutine = StartCoroutine ("doKeyUp");

	}
	/// <summary>
	/// Unlike the other methods, this leaves the equipment objects and the pose as they are.
	/// </summary>
	public void doKeyDownAnimation(){
		if(currentCoroutine != null)
			StopCoroutine (currentCoroutine);
		currentCoroutine = StartCoroutine ("doKeyDown");
		
	}
	public void doIdleAnimation(){
		foreach (var obj in equipmentsForAnimation) {
			obj.SetActive (false);
		}
		resetPose ();
		if(currentCoroutine != null)
			StopCoroutine (currentCoroutine);
		// The loop starts with a short wait rather than going straight to an idle clip.
		currentCoroutine = StartCoroutine ("doWait");

	}

}
