/*
 * Holds the rig and appearance of a country ball: a per-instance flag material, named joint
 * transforms, and the rest pose of every other child. init must run before the other methods; it
 * runs once, from Awake. setCountry, setObject and removeObject change the country and the two
 * object slots, decoration and toolInHand. Each of these then calls updateDisplay. updateDisplay
 * destroys whatever it spawned the last time and rebuilds the attached models and overlay
 * materials from the current state.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class CountryBallBase : MonoBehaviour {
	/// <summary>
	/// None and any unmatched value leave the parent as the ball's root transform in updateDisplay.
	/// </summary>
	public enum Joint {
		HandRight,
		HandLeft,
		Bottom,
		Center,
		Top,
		Left,
		Right,
		Front,
		Back,
		None
	}
	

	public class TransformData {
		public Vector3 position;
		public Vector3 scale;
		public Quaternion rotation;
	}
	
	/// <summary>
	/// Rest pose of every child that is not a joint, restored by resetPose.
	/// </summary>
	protected Dictionary<Transform, TransformData> transformList = new Dictionary<Transform, TransformData>();
	protected List<GameObject> extras = new List<GameObject>();
	protected List<Material> extraMaterials = new List<Material>();
	protected Transform jointBottom;
	protected Transform jointCenter;
	protected Transform jointTop;
	protected Transform jointLeft;
	protected Transform jointRight;
	protected Transform jointFront;
	protected Transform jointBack;
	protected Transform jointHandLeft;
	protected Transform jointHandRight;
	public SkinnedMeshRenderer renderer;
	protected Material flagMaterial;
	protected Material facialMaterial;
	protected Texture defaultFace;
	protected CountryData data;
	protected ObjectData decoration;
	protected ObjectData toolInHand;
	protected bool isInited;

	protected virtual void Awake () {
		init();
	}

	protected virtual void init () {
		if (isInited) {
			return;
		}
		isInited = true;
		var materials = renderer.sharedMaterials;
		// The first material is cloned so that setting the flag and face changes only this ball,
		// not the shared asset.
		flagMaterial = Object.Instantiate(materials[0]);
		if (flagMaterial.HasProperty("_FaceTex")) {
			defaultFace = flagMaterial.GetTexture("_FaceTex");
		}
		// GetComponentsInChildren includes the ball itself, which is skipped; joints are found by
		// child name, and every other descendant records its rest pose.
		foreach (Transform t in GetComponentsInChildren<Transform>()) {
			if (t == transform) {
				continue;
			}
			bool isNormal = false;
			switch (t.name) {
				case "bottom": jointBottom = t; break;
				case "center": jointCenter = t; break;
				case "top": jointTop = t; break;
				case "left": jointLeft = t; break;
				case "right": jointRight = t; break;
				case "front": jointFront = t; break;
				case "back": jointBack = t; break;
				case "virtualHandL": jointHandLeft = t; break;
				case "virtualHandR": jointHandRight = t; break;
				default: isNormal = true; break;
			}
			if (isNormal) {
				transformList.Add(t, new TransformData {
					position = t.localPosition,
					scale = t.localScale,
					rotation = t.localRotation
				});
			}
		}
	}

	public virtual void resetPose () {
		foreach (var e in transformList) {
			e.Key.localPosition = e.Value.position;
			e.Key.localScale = e.Value.scale;
			e.Key.localRotation = e.Value.rotation;
		}
		setFace(null);
	}

	public void setCountry (CountryData data) {
		this.data = data;
		// Before init, only the country is stored; the next updateDisplay or OnEnable uses it.
		if (flagMaterial == null) {
			return;
		}
		flagMaterial.mainTexture = data.getTexture();
		if (data.bodyMesh) {
			renderer.sharedMesh = data.bodyMesh;
		}
		// About 30% of the time, one random high-chance equip is put on.
		if (data.highChanceEquips != null && data.highChanceEquips.Length > 0 && Random.value < 0.3f) {
			setObject(data.highChanceEquips[Random.Range(0, data.highChanceEquips.Length)]);
		}

		transform.localScale = Vector3.one * (data.micronation ? 0.6f : 1f);

		updateDisplay();
	}

	public CountryData getCountry ()
	{
		return data;
	}

	public virtual void setObject (ObjectData data) {
		// A Full object takes both slots, so it clears the tool; adding a Decoration or a Tool
		// while a Full object is held drops the Full one first.
		if (data.objectType == ObjectData.ObjectType.Full) {
			decoration = data;
			toolInHand = null;
		} else if (decoration && decoration.objectType == ObjectData.ObjectType.Full) {
			decoration = null;
		}
		if (data.objectType == ObjectData.ObjectType.Decoration) {
			decoration = data;
		} else if (data.objectType == ObjectData.ObjectType.Tool) {
			toolInHand = data;
		}

		updateDisplay();
	}

	public virtual void removeObject () {
		decoration = null;
		toolInHand = null;
		updateDisplay();
	}

	public virtual void removeObject (ObjectData.ObjectType objectType) {
		// A Full object is removed whichever type is asked for, because it fills both slots.
		if (decoration && decoration.objectType == ObjectData.ObjectType.Full) {
			decoration = null;
		}
		if (objectType == ObjectData.ObjectType.Decoration) {
			decoration = null;
		}
		if (objectType == ObjectData.ObjectType.Tool) {
			toolInHand = null;
		}

		updateDisplay();
	}

	public virtual void updateDisplay () {
		foreach (GameObject t in extras) {
			// Destroy takes effect only at the end of the frame, so models are detached first to
			// take them out of the ball's hierarchy at once.
			t.transform.parent = null;
			Destroy(t);
		}
		extras.Clear();
		foreach (Material m in extraMaterials) {
			Destroy(m);
		}
		extraMaterials.Clear();
		List<Material> materials = new List<Material>();
		materials.Add(flagMaterial);
		bool hasFace = true;
		// When there is no decoration, the country's mustEquip takes its place, so the country's
		// default item shows only while the decoration slot is empty.
		var choices = decoration ? new ObjectData[] {decoration, toolInHand} : new ObjectData[] {(data ? data.mustEquip : null), toolInHand};
		foreach (ObjectData d in choices) {
			if (d == null) {
				continue;
			}
			if (d.additionalTexture) {
				// Each object with an additional texture gets its own overlay material after the
				// flag material, and this marks the face as covered.
				Material am = Object.Instantiate(Resources.Load("Material/FaceAddition", typeof(Material))) as Material;
				am.mainTexture = d.additionalTexture;
				materials.Add(am);
				extraMaterials.Add(am);
				hasFace = false;
			}
			foreach (ObjectData.Addition a in d.additions) {
				Transform pr = transform;
				switch (a.joint) {
					case Joint.HandLeft: pr = jointHandLeft; break;
					case Joint.HandRight: pr = jointHandRight; break;
					case Joint.Bottom: pr = jointBottom; break;
					case Joint.Center: pr = jointCenter; break;
					case Joint.Top: pr = jointTop; break;
					case Joint.Left: pr = jointLeft; break;
					case Joint.Right: pr = jointRight; break;
					case Joint.Back: pr = jointBack; break;
					case Joint.Front: pr = jointFront; break;
				}
				// When a named joint is missing from the rig, its transform is null and the model
				// is skipped.
				if (pr) {
					GameObject am = Object.Instantiate(a.model);
					am.transform.parent = pr;
					am.transform.localPosition = a.position;
					am.transform.localEulerAngles = a.rotation;
					am.transform.localScale = a.model.transform.localScale;
					extras.Add(am);
				}
			}
		}
		// The country's mustEquip overlay still appears when a decoration without its own overlay
		// replaced mustEquip in choices; if any overlay was already added, it is not drawn a
		// second time.
		if (hasFace && data && data.mustEquip && data.mustEquip.additionalTexture) {
			Material am = Object.Instantiate(Resources.Load("Material/FaceAddition", typeof(Material))) as Material;
			am.mainTexture = data.mustEquip.additionalTexture;
			materials.Add(am);
			extraMaterials.Add(am);
		}
		renderer.sharedMaterials = materials.ToArray();
	}

	public Material getFlagMaterial () {
		return flagMaterial;
	}

	public virtual void setFace (Texture texture = null) {
		// Null means the default face, which is either the material's original _FaceTex or one set
		// later through setDefaultFace.
		if (texture == null) {
			texture = defaultFace;
		}
		if (flagMaterial) {
			flagMaterial.SetTexture ("_FaceTex", texture);
		}
	}

	public class RandomChoice {
		public string name;
		public float permission;
		public float weight;
		public object data;
	}
}
