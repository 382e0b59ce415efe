using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
#if UNITY_EDITOR && UNITY_5_4_OR_NEWER
[UnityEditor.CanEditMultipleObjects]
#endif
public class BranchingSplineDemo : MonoBehaviour {
	public BranchingSpline bSpline;
	public BranchingSplineParameter bParam = new BranchingSplineParameter();

	void Update() {
		if(Input.GetKey(KeyCode.UpArrow)) {
			bSpline.Advance(bParam, Time.deltaTime * 10, JunctionController);
		}
		if (Input.GetKey(KeyCode.DownArrow)) {
			bSpline.Advance(bParam, -Time.deltaTime * 10, JunctionController);
		}
		transform.position = bSpline.GetPosition(bParam);
	}

	private BranchingSplinePath JunctionController(BranchingSplineParameter currentParameter, List<BranchingSplinePath> possiblePaths) {
		int chosenPath = UnityEngine.Random.Range(0, possiblePaths.Count);
		return possiblePaths[chosenPath];
	}
}
