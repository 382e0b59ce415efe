/*
 * Turns the view of the globe by orbiting the camera around the world origin. The drag handlers
 * keep a list of active pointers, and Update turns their per-frame deltas into a rotation
 * collected in positionOrientaiton, which is applied to the position and rotation captured in
 * Awake. MainData.controlType picks the scheme: AxisBased maps screen deltas to Euler angles, and
 * PointBased rotates between points projected into the scene. When no finger is down, the last
 * motion decays over the following frames. The shake angles are added on top, and the roll sound's
 * volume follows the angular speed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;


public class CameraController : MonoBehaviour
{

	/// <summary>
	/// Pointers that are currently dragging: added on drag start, removed by reference on drag end,
	/// and cleared on every paused frame. Update branches on the count.
	/// </summary>
	List<PointerEventData> touchList = new List<PointerEventData>();
	Vector3 originalPosition;
	Quaternion positionOrientaiton;
	Quaternion originalRotation;
	public float dragSpeed = 1.0f;

	/// <summary>
	/// Glide speed in degrees per second for AxisBased mode after release; y feeds the X-axis angle,
	/// x the Y-axis angle and z the roll.
	/// </summary>
	Vector3 dragVelocity;
	float dragTime;

	Camera camera;

	/// <summary>
	/// Extra Euler angles added to the camera rotation; Update halves them every frame, so 8 fades
	/// to 4, then 2, then 1.
	/// </summary>
	public Vector3 shake;

	/// <summary>
	/// Per-frame rotation step for PointBased mode; it is kept after release and eased toward
	/// identity so the spin coasts.
	/// </summary>
	Quaternion rotateVelocity = Quaternion.identity;

	public AudioSource rollSound;

	public float volumeMultiply = 1.0f;

	// Use this for initialization
	void Awake ()
	{
		originalPosition = GetComponent<Camera> ().transform.position;
		positionOrientaiton = Quaternion.identity;
		originalRotation = GetComponent<Camera> ().transform.rotation;


		// 音乐控制函数
		rollSound.enabled = MusicSoundController.soundVolume>0;
		// The source stays disabled while the sound volume is zero or below; its volume starts
		// silent and is set every frame in Update.
		rollSound.volume = 0;

	}

	public void onEarthDragStart (BaseEventData baseEvent)
	{
		PointerEventData mouseEvent = baseEvent as PointerEventData;

		touchList.Add (mouseEvent);
		if (Time.timeScale == 0) {
			return;
		}
	}


	public void onEarthDrag (BaseEventData baseEvent)
	{
		
		PointerEventData mouseEvent = baseEvent as PointerEventData;
		dragTime = Time.realtimeSinceStartup;
		// Any glide left from an earlier release is cancelled while a finger is still moving.
		dragVelocity = Vector2.zero;
	}


	public void onEarthDragEnd (BaseEventData baseEvent)
	{
		PointerEventData mouseEvent = baseEvent as PointerEventData;

		touchList.Remove (mouseEvent);

		if (Time.timeScale == 0) {
			return;
		}

		// On release in AxisBased mode, the last frame's delta becomes the glide speed. A drag that
		// started on the Touch layer gives pitch and yaw; any other drag gives roll. Example: 20
		// px in 0.02 s on a 1000 px screen with dragSpeed 1 gives 1 degree per second.
		if (MainData.controlType == MainData.ControlType.AxisBased) {
			RaycastHit hit;
			Quaternion quaternion = Quaternion.identity;
			if (Physics.Raycast (GetComponent<Camera> ().ScreenPointToRay (mouseEvent.pressPosition), out hit, 9999, 1 << LayerMask.NameToLayer ("Touch"))) {
				dragVelocity = new Vector3 (mouseEvent.delta.x / Screen.width * dragSpeed, mouseEvent.delta.y / Screen.width * dragSpeed) / Time.deltaTime;
			} else {
				dragVelocity = new Vector3 (0, 0, -mouseEvent.delta.x / Screen.width * dragSpeed) / Time.deltaTime;
			}
		}
	}


	/// <summary>
	/// Distance from point to the line through origin; direction must be unit length, because the
	/// along-line part is removed as Dot(p, direction) times direction.
	/// </summary>
	public static float GetDistPointToLine (Vector3 origin, Vector3 direction, Vector3 point)
	{
		Vector3 p = origin - point;
		return (p - Vector3.Dot (p, direction) * direction).magnitude;
	}

	/// <summary>
	/// Editor-only preview that draws wire spheres at the points the projection below produces.
	/// </summary>
	void OnDrawGizmosSelected ()
	{
		//低轨卫星
		float dist;
		// Length of the tangent from the camera to a radius-68 sphere at the world origin (4624 is
		// 68 squared). At 100 units out this is sqrt(5376), about 73.3.
		dist = Mathf.Sqrt (transform.position.magnitude * transform.position.magnitude - 4624);
		float radius = 68.0f;

		float angle;
		// Half-angle of that tangent cone in degrees, less the angle by which forward already
		// points away from the origin. At 100 units with forward aimed at the origin: asin(0.68),
		// about 42.8.
		angle = Mathf.Asin (radius / transform.position.magnitude) / Mathf.PI * 180 - Vector3.Angle (transform.forward, -transform.position);
		Gizmos.DrawWireSphere (transform.position + transform.rotation * Quaternion.Euler (-angle, 0, 0) * Vector3.forward * dist, 2);

		//中地球轨道
		Ray ray = GetComponent<Camera> ().ViewportPointToRay (new Vector3 (0.5f, 0.75f, 0));

		Quaternion savedRotation = transform.rotation;
		transform.rotation = transform.rotation * Quaternion.Euler (-angle, 0, 0);

		Vector3 direction = transform.InverseTransformDirection (ray.direction);
		Gizmos.DrawWireSphere (ray.origin + transform.TransformDirection (direction / direction.z * dist), 2);
	
		transform.rotation = savedRotation;

		// In PointBased mode, shows the two points Update compares: the touch now, and the touch
		// one delta earlier.
		if (MainData.controlType == MainData.ControlType.PointBased) {
			if (touchList.Count == 1) {

				PointerEventData touch = touchList [0];

				Vector3 hitPoint = Vector3.zero;
				Vector3 primeHitPoint = Vector3.zero;

				RaycastHit touchHit;
				Ray touchRay = GetComponent<Camera> ().ScreenPointToRay (touch.position);
				if (Physics.Raycast (touchRay, out touchHit, 9999, 1 << LayerMask.NameToLayer ("BG"))) {
					hitPoint = touchHit.point;
				}else {

					dist = Mathf.Sqrt (transform.position.magnitude * transform.position.magnitude - 4624);
					radius = 68.0f;
					angle = Mathf.Asin (radius / transform.position.magnitude) / Mathf.PI * 180 - Vector3.Angle (transform.forward, -transform.position);

					savedRotation = transform.rotation;
					transform.rotation = transform.rotation * Quaternion.Euler (-angle, 0, 0);

					direction = transform.InverseTransformDirection (touchRay.direction);
					hitPoint = touchRay.origin + transform.TransformDirection (direction / direction.z * dist);

					transform.rotation = savedRotation;
				}
				Ray primeRay = GetComponent<Camera> ().ScreenPointToRay (touch.position - touch.delta);
				if (Physics.Raycast (primeRay, out touchHit, 9999, 1 << LayerMask.NameToLayer ("BG"))) {
					primeHitPoint = touchHit.point;
				}else {
					dist = Mathf.Sqrt (transform.position.magnitude * transform.position.magnitude - 4624);
					radius = 68.0f;
					angle = Mathf.Asin (radius / transform.position.magnitude) / Mathf.PI * 180 - Vector3.Angle (transform.forward, -transform.position);

					savedRotation = transform.rotation;
					transform.rotation = transform.rotation * Quaternion.Euler (-angle, 0, 0);

					direction = transform.InverseTransformDirection (primeRay.direction);
					primeHitPoint = primeRay.origin + transform.TransformDirection (direction / direction.z * dist);

					transform.rotation = savedRotation;
				}

				Gizmos.DrawWireSphere (hitPoint, 1);
				Gizmos.DrawWireSphere (primeHitPoint, 1);
			} else if (touchList.Count == 2) {

			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// While time is paused, all touches are dropped and nothing moves; fingers must start a
		// new drag after resuming before they are tracked again.
		if (Time.timeScale == 0) {
			touchList.Clear ();
			return;
		}

		// Rotation before this frame's change; it is compared at the end to set the roll volume.
		Quaternion previousRotation = transform.rotation;

		if (MainData.controlType == MainData.ControlType.AxisBased) {
			if (touchList.Count == 1) { //原本的

				PointerEventData touch = touchList [0];

				RaycastHit hit;
				Quaternion localRotation = Quaternion.identity;

				// A drag that began over the BG layer pitches with the vertical delta and yaws
				// with the horizontal one; a drag that began elsewhere rolls. Example: 50 px on a
				// 1000 px-wide screen with dragSpeed 1 gives 0.05 degrees.
				if (Physics.Raycast (GetComponent<Camera> ().ScreenPointToRay (touch.pressPosition), out hit, 9999, 1 << LayerMask.NameToLayer ("BG"))) {
					localRotation = Quaternion.Euler (touch.delta.y / Screen.width * dragSpeed, touch.delta.x / Screen.width * dragSpeed, 0);
				} else {
					localRotation = Quaternion.Euler (0, 0, -touch.delta.x / Screen.width * dragSpeed);
				}
				// Right-multiplying applies the step in the camera's current frame. Position and
				// rotation are then rebuilt from the captured originals, so the distance to the
				// origin never changes.
				positionOrientaiton *= localRotation;

				transform.position = positionOrientaiton * originalPosition;
				transform.rotation = positionOrientaiton * originalRotation * Quaternion.Euler (shake);

			} else if (touchList.Count == 2) {

				PointerEventData touch1 = touchList [0];
				PointerEventData touch2 = touchList [1];

				Vector3 pos11 = touch1.position;
				Vector3 pos12 = touch1.position - touch1.delta;

				Vector3 pos21 = touch2.position;
				Vector3 pos22 = touch2.position - touch2.delta;

				float xRot;
				// Twist between last frame's and this frame's finger-to-finger vector, wrapped
				// into -180..180, so 350 becomes -10.
				xRot = Quaternion.FromToRotation (pos12 - pos22, pos11 - pos21).eulerAngles.z;

				if (xRot > 180) {
					xRot -= 360;
				}
				if (xRot < -180) {
					xRot += 360;
				}
				// The twist turns the orbit about the camera forward axis pitched 45 degrees about
				// local X. Left-multiplying applies it in world space.
				Quaternion quan = Quaternion.AngleAxis (-xRot, (transform.rotation * Quaternion.Euler (45, 0, 0) * Vector3.forward));

				positionOrientaiton = quan * positionOrientaiton;
				transform.position = positionOrientaiton * originalPosition;
				transform.rotation = positionOrientaiton * originalRotation * Quaternion.Euler (shake);

			} else {

				// With no finger down, the view keeps gliding at the release speed, which shrinks
				// by 10% each frame: 10 deg/s becomes 9, then 8.1.
				Quaternion localRotation = Quaternion.Euler (dragVelocity.y * Time.deltaTime, dragVelocity.x * Time.deltaTime, dragVelocity.z * Time.deltaTime);
				positionOrientaiton *= localRotation;

				transform.position = positionOrientaiton * originalPosition;
				transform.rotation = positionOrientaiton * originalRotation * Quaternion.Euler (shake);

				dragVelocity *= 0.9f;
			}
		}
		if (MainData.controlType == MainData.ControlType.PointBased) {

			if (touchList.Count == 1) { //原本的

				PointerEventData touch = touchList [0];

				Vector3 point = type1GetPosition (touch.position);
				Vector3 lastPoint = type1GetPosition (touch.position - touch.delta); 

				// Both projected points are treated as directions from the world origin; the
				// rotation from the current point to the previous one becomes this frame's step.
				rotateVelocity = Quaternion.FromToRotation (point, lastPoint);
			
			} else if (touchList.Count == 2) {

				PointerEventData touch1 = touchList [0];
				PointerEventData touch2 = touchList [1];

				Vector3 point1 = type1GetPosition (touch1.position);
				Vector3 lastPoint1 = type1GetPosition (touch1.position - touch1.delta); 

				Vector3 point2 = type1GetPosition (touch2.position);
				Vector3 lastPoint2 = type1GetPosition (touch2.position - touch2.delta); 


				// With two fingers, the first finger's drag is combined with the turn of the
				// vector between the fingers, so rotating two fingers also twists the view.
				rotateVelocity = Quaternion.FromToRotation (point1, lastPoint1) * Quaternion.FromToRotation (point1 - point2, lastPoint1 - lastPoint2);

			} else {

				// After release, the step is blended 10% toward identity each frame, so the last
				// spin fades out.
				rotateVelocity = Quaternion.Lerp (Quaternion.identity, rotateVelocity, 0.9f);

			}
				
			positionOrientaiton = rotateVelocity * positionOrientaiton;
			transform.position = positionOrientaiton * originalPosition;
			transform.rotation = positionOrientaiton * originalRotation * Quaternion.Euler (shake);
		}

		shake *= 0.5f;

		// Degrees turned per second, scaled so that 90 deg/s gives volumeMultiply times the sound
		// volume. Example: 1.8 degrees in 0.02 s gives 1.0.
		rollSound.volume = Quaternion.Angle (previousRotation, transform.rotation) / Time.deltaTime / 90.0f * volumeMultiply * MusicSoundController.soundVolume;

	}

	/// <summary>
	/// Maps a screen position into the world. It returns the BG-layer hit if the ray meets that
	/// layer; otherwise it returns where the ray reaches depth dist along the camera pitched onto
	/// the tangent of the radius-68 sphere. The transform is turned only for this conversion and is
	/// then restored, so callers see no change.
	/// </summary>
	Vector3 type1GetPosition (Vector3 screenPosition)
	{
		float dist;
		dist = Mathf.Sqrt (transform.position.magnitude * transform.position.magnitude - 4624);
		float radius = 68.0f;
		float angle;
		angle = Mathf.Asin (radius / transform.position.magnitude) / Mathf.PI * 180 - Vector3.Angle (transform.forward, -transform.position);

		Ray ray = GetComponent<Camera> ().ScreenPointToRay (screenPosition);

		Vector3 point;

		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, 9999, 1 << LayerMask.NameToLayer ("BG"))) {
			point = hit.point;
		} else {
			Quaternion q = transform.rotation;
			transform.rotation = transform.rotation * Quaternion.Euler (-angle, 0, 0);

			Vector3 direction = transform.InverseTransformDirection (ray.direction);
			// Dividing the local direction by its z gives depth 1, so scaling by dist ends the
			// point on the plane at depth dist.
			point = ray.origin + transform.TransformDirection (direction / direction.z * dist);

			transform.rotation = q;
		}
		return point;

	}

	public int getTouchCount ()
	{
		return touchList.Count;
	}
}
