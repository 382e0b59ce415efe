/*
 * Makes a camera draw only into the screen area covered by a UI rect, so a camera's view looks
 * like a button inside a scrolling list. getScreenRect projects the rect's corners through
 * referenceCamera and shrinks their bounding box by margin on every side. LateUpdate, which also
 * runs in the editor, turns targetCamera on only while that box touches the screen. It then sets
 * the camera's pixel rect and builds a projection that keeps the picture fixed to the box when
 * part of the box is off screen.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//
//  For a textutre coordinate calculation see also: 
//  http://docs.unity3d.com/ScriptReference/RenderTexture.html
//  http://answers.unity3d.com/answers/1128035/view.html
//  anchorMin = (0, 0), anchorMax = (1, 1) 
//  anchoredPosition = (0, 0), sizeDelta = (0, 0) 
//  margin = (0, 0, 0, 0)
//  https://docs.unity3d.com/ScriptReference/Rect.html
//  https://docs.unity3d.com/ScriptReference/GUIUtility.ScreenToGUIRect.html
////////////////////////////////////////////////////////////////////////////

[ExecuteInEditMode]
public class MainMenuButton : MonoBehaviour 
{
	public Camera targetCamera;
	public Camera referenceCamera;
	public float margin = 5;

	public Rect getScreenRect() {
		//Compute a position on the unit-quad that matches our clip space
		var rect = GetComponent<RectTransform> ();
		Vector3[] corners = new Vector3[4];
		rect.GetWorldCorners(corners);


		for(int i=0; i < corners.Length; ++i)
			corners[i] = referenceCamera.WorldToScreenPoint (corners[i]);

		// Taking the min and max of all four corners gives a box in screen pixels; corners from x
		// 100 to 300 with margin 5 give 105 to 295.
		return Rect.MinMaxRect(
			Mathf.Min( corners[0].x, corners[1].x, corners[2].x, corners[3].x) + margin,
			Mathf.Min( corners[0].y, corners[1].y, corners[2].y, corners[3].y) + margin,
			Mathf.Max( corners[0].x, corners[1].x, corners[2].x, corners[3].x) - margin,
			Mathf.Max( corners[0].y, corners[1].y, corners[2].y, corners[3].y) - margin
		);
	}

	void LateUpdate () {
		if (targetCamera == null || referenceCamera == null)
			return;

		// While disabled, as during a page transition, the camera is left to whichever component
		// is driving it.
		if (!enabled)
			return;

		var rect = GetComponent<RectTransform> ();
		var rect_r = getScreenRect();
		var full = new Rect(0,0,Screen.width, Screen.height);

		// r is the box clipped to the screen, and rect_r stays unclipped.
		if (full.Overlaps (rect_r)) {
			// Make sure if overlaps
			var r = rect_r;
			if (rect_r.yMin < full.yMin)
				r.yMin = full.yMin;
			if (rect_r.yMax > full.yMax)
				r.yMax = full.yMax;
			if (rect_r.xMin < full.xMin)
				r.xMin = full.xMin;
			if (rect_r.xMax > full.xMax)
				r.xMax = full.xMax;

			targetCamera.enabled = true;
			targetCamera.pixelRect = rect_r;

			// The perspective uses the clipped aspect ratio, and the scale and offset stretch it
			// back to the full box. For rect_r from -100 to 300 clipped to 0 to 300, the scale is
			// 400/300 and the y offset is -100/300.
			targetCamera.projectionMatrix = 
				Matrix4x4.TRS(new Vector3(0,
					((rect_r.yMin - r.yMin) + (rect_r.yMax - r.yMax)) / r.height,
					0)
				, Quaternion.identity, new Vector3(rect_r.height / r.height, rect_r.height / r.height, 1))
					*
				Matrix4x4.Perspective(targetCamera.fieldOfView, r.width / r.height, targetCamera.nearClipPlane, targetCamera.farClipPlane);
		} else {
			// A box fully off screen disables the camera, so it draws nothing.
			targetCamera.enabled = false;
		}
	}

	void OnDrawGizmos(){
		Vector3[] corners = new Vector3[4];
		var rect = GetComponent<RectTransform> ();
		rect.GetWorldCorners(corners);

		for(int i=0; i < corners.Length; ++i)
			Gizmos.DrawWireSphere(referenceCamera.WorldToScreenPoint(corners[i]), 0.5f);
	}
}
