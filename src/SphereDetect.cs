using UnityEngine;

public class SphereDetect
{

    /// <summary>
    /// Intersects a ray with a sphere and returns the first hit at or ahead of the origin, with the
    /// outward surface normal as the direction of result. From origin (0,0,-5), direction (0,0,1)
    /// and a unit sphere at 0, b is -5, disc is 1, t is 4 and the hit is (0,0,-1). A negative disc
    /// means a miss. If the near root lies behind the origin, as it does when the origin is inside
    /// the sphere, the far root is used.
    /// </summary>
    public static bool raycast(Ray ray, Vector3 center, float radius, out Ray result)
    {
        Vector3 d = ray.direction.normalized, oc = ray.origin - center;
        float b = Vector3.Dot(oc, d), disc = b * b - oc.sqrMagnitude + radius * radius;
        result = default(Ray);
        if (disc < 0f) return false;
        float t = -b - Mathf.Sqrt(disc);
        if (t < 0f) t = -b + Mathf.Sqrt(disc);
        if (t < 0f) return false;
        Vector3 p = ray.origin + d * t;
        result = new Ray(p, (p - center).normalized);
        return true;
    }
}
