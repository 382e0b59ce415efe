/*
 * Spawns a random pile of remains at this object's position and later removes it once the camera
 * cannot see it. Start picks one of three looks by activating inactive template children or
 * cloning the bone template. Update counts down a randomised lifespan and then waits until the
 * object sits well beyond the world origin from the camera's view.
 */
using System;
using UnityEngine;

public class Corpse : MonoBehaviour
{
    public GameObject boneSource;
    public GameObject skullSource;
    public GameObject skeletonSource;
    public GameObject appearVFX;
    public float radius = 4.0f;
    public float lifespan = 15;
    private float timer;

    private void Start()
    {
        // All templates start hidden, so only the pieces chosen below are shown.
        boneSource.SetActive(false);
        skullSource.SetActive(false);
        skeletonSource.SetActive(false);

        int boneAmount = 0;
        // Type 0 shows a whole skeleton and no loose bones. Type 1 shows a skull with 0 or 1
        // bones. Type 2 shows 1 or 2 bones only.
        int type = UnityEngine.Random.Range(0, 3);
        if (type == 0)
        {
            skeletonSource.SetActive(true);
            skeletonSource.transform.localRotation = UnityEngine.Random.rotation;
        }
        else if (type == 1)
        {
            boneAmount = UnityEngine.Random.Range(0, 2);
            skullSource.SetActive(true);
            skullSource.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f));
        }
        else
        {
            boneAmount = UnityEngine.Random.Range(1, 3);
        }

        for (int i = 0; i < boneAmount; i++)
        {
            GameObject bone = GameObject.Instantiate(boneSource);
            bone.SetActive(true);
            bone.transform.parent = this.transform;
            Vector2 ic = UnityEngine.Random.insideUnitCircle;
            // Scatters each clone within radius of the template's local position on the local XZ
            // plane.
            bone.transform.localPosition = boneSource.transform.localPosition + new Vector3(ic.x, 0, ic.y) * radius;
            bone.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f));
        }

        // With the default lifespan of 15 the corpse lives between 15 and 22.5 seconds.
        timer = lifespan * UnityEngine.Random.Range(1.0f, 1.5f);
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            Vector3 transformedPoint = Camera.main.transform.InverseTransformPoint(this.transform.position);
            Vector3 transformedZeroFromCameraPoint = Camera.main.transform.InverseTransformPoint(Vector3.zero);
            // The corpse is removed only when it lies more than 0.32 EarthRadius farther along the
            // camera's view axis than the world origin. This places it on the far side of a sphere
            // centred there.
            if (transformedPoint.z - transformedZeroFromCameraPoint.z > MainData.EarthRadius * 0.32f)
            {
                Destroy(this.gameObject);
            }
        }
    }

    void OnDrawGizmos()
    {
        // Draws a 12-sided outline of the bone scatter radius in the local XZ plane.
        for (int i = 0; i < 12; i++)
        {
            Vector3 p1 = this.transform.TransformPoint(Quaternion.Euler(0, i / 12.0f * 360, 0) * new Vector3(0, 0, this.radius));
            Vector3 p2 = this.transform.TransformPoint(Quaternion.Euler(0, (i + 1) / 12.0f * 360, 0) * new Vector3(0, 0, this.radius));
            Gizmos.DrawLine(p1, p2);
        }
    }
}
