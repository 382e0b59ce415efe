/*
 * Gives a chain of transforms springy, lagging motion. Awake records each joint's rest local
 * position, rest local rotation and distance to its parent. On the first Update after each enable
 * it snapshots the current world poses. From then on, LateUpdate keeps each joint near its last
 * position, no farther than its rest distance from its parent, and eases position and rotation
 * back toward rest at a frame-rate-independent rate set by damping.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringPhysics : MonoBehaviour {

    public class JointData
    {
        public Vector3 originalPosition;
        public float originalDistance;
        public Quaternion originalRotation;
        public Vector3 lastPosition;
        public Quaternion lastRotation;
    }
	
    public Transform[] joints;
    [Range(0f, 5f)]
    public float damping = .5f;

    public Dictionary<Transform, JointData> jointsData;

    bool firstFrame;

    void Awake()
    {
        jointsData = new Dictionary<Transform, JointData>();
        // Every joint needs a parent, and listing a joint twice makes Dictionary.Add throw.
        foreach (var joint in joints)
        {
            jointsData.Add(joint, new JointData()
            {
                originalPosition = joint.localPosition,
                originalRotation = joint.localRotation,
                originalDistance = Vector3.Distance(joint.position, joint.parent.position),
            });
        }
    }

    void OnEnable()
    {
        // Forces a fresh pose snapshot, so a re-enabled chain does not snap back to poses saved
        // before it was disabled.
        firstFrame = true;
    }

	void Update () 
    {
        if (firstFrame)
        {
            //move one frame cause localpostion is updated after instantuate

            foreach (var pair in jointsData)
            {
                var j = pair.Key;
                var d = pair.Value;

                d.lastPosition = j.position;
                d.lastRotation = j.rotation;
            }

            firstFrame = false;
        }
	}

    void LateUpdate()
    {
        if (!firstFrame)
        {
            // Pulls a 0.1^damping share of the offset to remain after one second at any frame
            // rate; with damping 0.5 at 60 fps that is about 0.019 per frame, and with damping 0
            // nothing is pulled back.
            float lerpRate = 1 - Mathf.Pow(Mathf.Pow(.1f, damping), Time.deltaTime);

            foreach (var pair in jointsData)
            {
                var j = pair.Key;
                var d = pair.Value;

                // Starts from where the joint was last frame, clamped to its rest distance from
                // the parent, which makes the joint trail behind moving parents.
                j.position = Vector3.MoveTowards(j.parent.position, d.lastPosition, d.originalDistance);
                j.localPosition = Vector3.Lerp(j.localPosition, d.originalPosition, lerpRate);

                j.rotation = Quaternion.Lerp(d.lastRotation, j.parent.rotation * d.originalRotation, lerpRate);

                d.lastPosition = j.position;
                d.lastRotation = j.rotation;
            }
        }
    }
}
