/*
 * Drives a background country ball that shows its configured country, objects and face, then idles
 * on its own. Awake keeps the scale the ball was placed with. OnEnable applies the inspector
 * settings, rebuilds the display, registers the idle clips and starts a loop. In that loop,
 * doNextAction resets the pose and starts either a random idle clip or a short pause. Each of
 * those coroutines calls doNextAction again when it ends, so the chain keeps running. doAnmation
 * breaks into the chain with one clip, and the loop resumes after that clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CountryBallBackground : CountryBallBase
{
	public CountryData country;
	public AnimationClip[] idleAnimations;
	public ObjectData decorationInsert;
	public ObjectData toolInHandInsert;
	public Texture faceInsert;

	Coroutine current;
	// The scale the ball was placed with, before OnEnable sizes it for its country.
	Vector3 placedScale;

	/// <summary>
	/// base.Awake runs init, and Awake runs before OnEnable, so placedScale is read before
	/// setCountry overwrites localScale.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		placedScale = transform.localScale;
	}

	public void setDefaultFace (Texture texture = null)
	{
		defaultFace = texture;
	}

	void OnEnable ()	{
		// After the first enable, init returns at once because isInited is set.
		init();
		Vector3 scale = placedScale;
		if (country) {
			setCountry(country);
			// setCountry resets localScale to 1 or 0.6, so the placed size is multiplied back in
			// using its x component only; a placed scale of 2 on a micronation gives 0.6 × 2 =
			// 1.2.
			transform.localScale *= scale.x;
		}
		if (decorationInsert) {
			setObject(decorationInsert);
		}
		if (toolInHandInsert) {
			setObject(toolInHandInsert);
		}
		if (faceInsert) {
			setFace(faceInsert);
			// Making the inserted face the default means that resetPose, through setFace(null),
			// brings this face back instead of the material's original one.
			defaultFace = faceInsert;
		}
		updateDisplay();

		var animationPlayer = GetComponent<Animation>();
		if (animationPlayer != null) {
			List<AnimationClip> clips = new List<AnimationClip>();
			clips.AddRange(idleAnimations);
			foreach (var c in clips) {
				animationPlayer.AddClip(c, c.name);
			}
			doNextAction();
		}
	}

	public void doNextAction ()
	{
		resetPose();
		// About 70% of turns play an idle clip and the rest pause.
		if (Random.value < 0.7f) {
			current = StartCoroutine("doIdle");
		} else {
			current = StartCoroutine("doWait");
		}
	}

	public void doAnmation (AnimationClip clip) {
		// Stopping the running coroutine keeps its doNextAction call from starting a second chain
		// alongside this clip.
		if (current != null) {
			StopCoroutine(current);
		}
		resetPose();
		current = StartCoroutine(doAnimation(clip));
	}

	IEnumerator doIdle ()
	{
		AnimationClip clip = idleAnimations[Random.Range(0, idleAnimations.Length)];
		var animationPlayer = GetComponent<Animation>();
		animationPlayer.Play(clip.name);
		yield return new WaitForSeconds(clip.length);
		doNextAction();
	}

	IEnumerator doWait ()
	{
		yield return new WaitForSeconds(Random.Range(0.5f, 1.2f));
		doNextAction();
	}

	IEnumerator doAnimation (AnimationClip clip) {
		var animationPlayer = GetComponent<Animation>();
		// Clips that are not already registered are added here, so any clip can be played and not
		// only the idle ones.
		if (animationPlayer.GetClip(clip.name) == null) {
			animationPlayer.AddClip(clip, clip.name);
		}
		print(clip.name + ": " + clip.length);
		animationPlayer.Play(clip.name);
		yield return new WaitForSeconds(clip.length);
		doNextAction();
	}

	/// <summary>
	/// Stores the face in faceInsert so the next OnEnable applies it again; a null argument shows
	/// defaultFace and also clears faceInsert.
	/// </summary>
	public override void setFace (Texture texture = null) {
		base.setFace(texture);
		faceInsert = texture;
	}
}
