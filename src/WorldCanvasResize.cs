/*
 * Sizes a world-space canvas so that its height is always height units and its width follows the
 * screen aspect. With both cameras set, it places the canvas on positionRef's forward axis and
 * faces it the same way. It then scales the canvas so those units cover the full visible height of
 * projectRef's frustum at that depth. Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldCanvasResize : MonoBehaviour {
	public Camera positionRef, projectRef;
	public float height = 600;
	
	// Update is called once per frame
	void Update () {
		updateSize();
	}
	
	public void updateSize()
	{
		RectTransform t  = GetComponent<RectTransform>();
		
		//maintain uniform pixel scale
		t.sizeDelta = new Vector2(height/Screen.height * Screen.width, height);

		if(positionRef && projectRef){
			var pos = positionRef.transform.InverseTransformPoint(transform.position);
			// Keeps only the depth along the camera's forward axis, which centres the canvas on
			// the view.
			pos.x = 0;
			pos.y = 0;
			t.position = positionRef.transform.TransformPoint(pos);
			
			var invProjectMatrix = Matrix4x4.Perspective(projectRef.fieldOfView,projectRef.aspect,projectRef.nearClipPlane,projectRef.farClipPlane).inverse;
			
			Vector3[] twoPoints = new Vector3[2];
			
			// These are the top-left and bottom-left corners of the frustum in view space, so
			// their distance is the visible height.
			twoPoints[0] = invProjectMatrix.MultiplyPoint(new Vector3(-1, 1, 1));
			twoPoints[1] = invProjectMatrix.MultiplyPoint(new Vector3(-1, -1, 1));

			// Rescales the corner along its view ray so its depth matches the canvas depth, then
			// converts it to world space with positionRef's view.
			twoPoints[0] *= -pos.z / twoPoints[0].z;
			twoPoints[0] = (positionRef.worldToCameraMatrix.inverse.MultiplyPoint(twoPoints[0]));
			twoPoints[1] *= -pos.z / twoPoints[1].z;
			twoPoints[1] = (positionRef.worldToCameraMatrix.inverse.MultiplyPoint(twoPoints[1]));


			//rotate
			t.rotation = positionRef.transform.rotation;

            //scale
            t.localScale = Vector3.one * (Vector3.Distance(twoPoints[0], twoPoints[1])/height);
        }
		

	}
}
