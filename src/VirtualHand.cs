/*
 * Draws editor guides for a hand anchor when it is selected: a sphere of radius 2 and two lines in
 * local space, mirrored by isRight.
 */
using UnityEngine;

public class VirtualHand : MonoBehaviour {
	public bool isRight = false;
	void OnDrawGizmosSelected(){
		Gizmos.DrawWireSphere (transform.position, 2);
		float speechBubbleSmallGap = 0.4f;
		float speechBubbleRange = 3.2f;
		// On the right side, one line slants from (2, 0, -3.2) to (0, 0, 3.2), and a straight line
		// runs along x = -0.4. The left side mirrors both lines in x.
		if (isRight) {

			Gizmos.DrawLine (
				transform.TransformPoint (new Vector3 (speechBubbleSmallGap * 5, 0, -speechBubbleRange)),
				transform.TransformPoint (new Vector3 (0, 0, speechBubbleRange)));

			Gizmos.DrawLine (
				transform.TransformPoint (new Vector3 (-speechBubbleSmallGap, 0, -speechBubbleRange)),
				transform.TransformPoint (new Vector3 (-speechBubbleSmallGap, 0, speechBubbleRange)));
		} else {
			Gizmos.DrawLine (
				transform.TransformPoint (new Vector3 (speechBubbleSmallGap, 0, -speechBubbleRange)),
				transform.TransformPoint (new Vector3 (speechBubbleSmallGap, 0, speechBubbleRange)));

			Gizmos.DrawLine (
				transform.TransformPoint (new Vector3 (-speechBubbleSmallGap*5, 0, -speechBubbleRange)),
				transform.TransformPoint (new Vector3 (0, 0, speechBubbleRange)));
		}

	}
}
