/*
 * Moves a page's objects between bottom and top poses by scroll progress, and to a selected pose
 * when tapped in, while its UI canvas fades in. Tapping out tweens them back to the pose of the
 * last progress and fades the UI out. isSelected blocks scroll updates from tap-in until the
 * fade-out tween completes. Update keeps the canvas width matched to the screen's aspect ratio at
 * its current height.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;


public class MenuPage : MonoBehaviour {
	[System.Serializable]
	public class MoveObject{
		public Transform target;
		public Vector3 positionWhenTop, positionWhenBottom;
		public Vector3 positionWhenSelected;
		public bool rotate = false;
		public Vector3 rotationWhenTop,rotationWhenBottom;
		public Vector3 rotationWhenSelected;
		public bool move = true;
	}

	public MoveObject[] moveObject;

	private bool isSelected = false;
	public RectTransform uiCanvas;

	// Use this for initialization
	void Start () {
		if(uiCanvas){
			uiCanvas.GetComponent<CanvasGroup>().alpha = 0;
		}
	}

	float lastProgress = 0;
	/// <summary>
	/// A progress of 0 gives the bottom pose and 1 the top; 0.5 gives the midpoint. Vector3.Lerp
	/// clamps progress to 0..1.
	/// </summary>
	public void updateScrollPosition(float progress){
		if(!isSelected){
			foreach(MoveObject go in moveObject){
				if(go.move){
					go.target.transform.localPosition = Vector3.Lerp(go.positionWhenBottom,go.positionWhenTop,progress);
				}
				if(go.rotate){
					go.target.transform.localEulerAngles = Vector3.Lerp(go.rotationWhenBottom,go.rotationWhenTop,progress);	
				}	
			}
			// Remembered so onTapOut can return objects to this same pose.
			lastProgress = progress;
		}
	}

	public virtual void onTapIn(){
		Analytics.CustomEvent("menu_in", new Dictionary<string, object>{
			{"name",this.gameObject.name}
		});

		isSelected = true;
		foreach(MoveObject go in moveObject){
			if(go.move){
				go.target.transform.DOLocalMove(go.positionWhenSelected,1f);
			}
			if(go.rotate){
				go.target.transform.DOLocalRotate(go.rotationWhenSelected,1f);
			}
		}
		// Tweens the canvas group's alpha to 1 over one second.
		DOTween.To(()=>{return uiCanvas.GetComponent<CanvasGroup>().alpha;},v=>{uiCanvas.GetComponent<CanvasGroup>().alpha = v;},1,1);
	}
	public virtual void onTapOut(){
		foreach(MoveObject go in moveObject){
			if(go.move){
				go.target.transform.DOLocalMove(Vector3.Lerp(go.positionWhenBottom,go.positionWhenTop,lastProgress),1f);
			}
			if(go.rotate){
				go.target.transform.DOLocalRotate(Vector3.Lerp(go.rotationWhenBottom,go.rotationWhenTop,lastProgress),1f);	
			}
		}
		DOTween.To(
			()=>{return uiCanvas.GetComponent<CanvasGroup>().alpha;},
			v=>{uiCanvas.GetComponent<CanvasGroup>().alpha = v;},
			0,1)
		.OnComplete(()=>{
			// Scroll updates resume only after the fade ends, so they cannot fight the return
			// tweens.
			isSelected = false;
		});
	}

	void Update () {
		if(uiCanvas){
			// Width = height × screen aspect; for example, a height of 1080 on a 1920×1080 screen
			// gives a width of 1920.
			uiCanvas.sizeDelta = new Vector2(uiCanvas.sizeDelta.y / Screen.height * Screen.width,uiCanvas.sizeDelta.y);
		}
	}
}
