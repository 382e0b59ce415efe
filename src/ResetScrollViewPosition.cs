/*
 * Snaps the sibling ScrollRect to a stored normalized position in the first LateUpdate after the
 * component is enabled, then does nothing until it is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

//Set to be called on OnEnable when used with tabs/pages
public class ResetScrollViewPosition : MonoBehaviour {
	public Vector2 position;

	private bool go; //can't reset at the same frame it activated

	void OnEnable(){
		go = true;
	}
		
	void LateUpdate () {
		if (!go) return;

		ScrollRect rect = GetComponent<ScrollRect> ();   
		if (rect) {
			rect.normalizedPosition = position;
		}
		go = false;
	}
}
