/*
 * Flies a missile along a circular arc to a target point; when the flight time ends, it spawns an
 * explosion and damages everything hittable near the target. init must be called first to set the
 * start, arc centre and end from the camera orientation. Update then places the missile by
 * rotating its start offset about the centre in proportion to elapsed time.
 */
using UnityEngine;

public class NuclearMissile : MonoBehaviour
{
    public GameObject explosionSource;

    public Object sender;
    public float randomAngle = 30;
    public float arcAngle = 160;
    public float duration = 3f;
    public float effectiveRadius = 25f;
    public float damage = 8f;

    float timer;
    Vector3 startPosition;
    Vector3 movementCenter;
    Vector3 endPosition;
    Vector3 up;

    public void init(Transform cameraTransform, Vector3 target)
    {
        endPosition = target;
        // q yaws by a random amount up to randomAngle around camera up and tilts by half of
        // arcAngle around camera right. Positions are treated as vectors from the world origin, so
        // applying q once gives the centre and applying it twice gives the start.
        Quaternion q = Quaternion.AngleAxis(Random.Range(-randomAngle, randomAngle), cameraTransform.up) * Quaternion.AngleAxis(arcAngle * .5f, cameraTransform.right);
        movementCenter = q * endPosition;
        startPosition = q * movementCenter;
        // The centre is then scaled to between half and three quarters of its distance from the
        // origin.
        movementCenter *= Random.Range(.5f, .75f);

        transform.position = startPosition;

        up = cameraTransform.up;

    }
    private void Update()
    {
        float r = Vector3.Distance(startPosition, movementCenter);
        // 360 minus the angle between the start and end offsets sends the missile the long way
        // round the centre, reaching the end when timer equals duration.
        float angle = 360 - Vector3.Angle(startPosition - movementCenter, endPosition - movementCenter);
        Vector3 n = Vector3.Cross(endPosition - movementCenter, startPosition - movementCenter);
        transform.position = Quaternion.AngleAxis(angle * timer / duration, n) * (startPosition - movementCenter) + movementCenter;
        // Adding 90 degrees to the sweep points the missile along the tangent of its path.
        transform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(angle * timer / duration + 90, n) * (startPosition - movementCenter), up);

        timer += Time.deltaTime;
        if (timer > duration)
        {
            GameObject go = Instantiate(explosionSource);

            // The explosion is placed at the missile, and its up axis points away from the world
            // origin.
            go.transform.position = go.transform.up = transform.position;
            // Stopping the trail and delaying the object's destruction by half a second lets the
            // trail particles fade; removing this component stops further Update calls, so the
            // blast runs once.
            GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(gameObject, 0.5f);

            Destroy(this);

            // Each collider inside effectiveRadius of the target counts separately, so an object
            // with several colliders is damaged once per collider.
            foreach (Collider c in Physics.OverlapSphere(endPosition, effectiveRadius))
            {
                IHittable hittable = c.GetComponentInParent(typeof(IHittable)) as IHittable;
                if (hittable != null)
                {
                    TempData.current.nukeHitRecord++;
                    hittable.damage(new DamageData
                    {
                        damage = this.damage,
                        type = DamageData.DamageType.Bounce,
                        direction = (c.transform.position - transform.position).normalized
                    });
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(startPosition, 2);
        Gizmos.DrawWireCube(movementCenter, Vector3.one * 2);
        Gizmos.DrawWireSphere(endPosition, 4);
    }
}
