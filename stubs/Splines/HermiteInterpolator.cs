// Stand-in for the spline package's SplineInterpolator / HermiteInterpolator: Catmull-Rom Hermite curves through points.
using UnityEngine;

public abstract class SplineInterpolator
{
    // Point at t (0..1) on the segment from nodes[index + offset] to the next node.
    public abstract Vector3 InterpolateVector(float t, int index, bool autoClose, Vector3[] nodes, int offset);
}

public class HermiteInterpolator : SplineInterpolator
{
    public override Vector3 InterpolateVector(float t, int index, bool autoClose, Vector3[] nodes, int offset)
    {
        return Evaluate(t, index + offset, autoClose, nodes, false);
    }

    internal Vector3 Tangent(float t, int index, bool autoClose, Vector3[] nodes, int offset)
    {
        return Evaluate(t, index + offset, autoClose, nodes, true);
    }

    // Tangents at the ends of the segment are half the chord between the neighbouring points.
    static Vector3 Evaluate(float t, int i, bool autoClose, Vector3[] n, bool derivative)
    {
        Vector3 p0 = At(n, i - 1, autoClose), p1 = At(n, i, autoClose), p2 = At(n, i + 1, autoClose), p3 = At(n, i + 2, autoClose);
        Vector3 m1 = (p2 - p0) * 0.5f, m2 = (p3 - p1) * 0.5f;
        float t2 = t * t, t3 = t2 * t;
        if (derivative)
            return p1 * (6f * t2 - 6f * t) + m1 * (3f * t2 - 4f * t + 1f) + p2 * (6f * t - 6f * t2) + m2 * (3f * t2 - 2f * t);
        return p1 * (2f * t3 - 3f * t2 + 1f) + m1 * (t3 - 2f * t2 + t) + p2 * (3f * t2 - 2f * t3) + m2 * (t3 - t2);
    }

    static Vector3 At(Vector3[] n, int i, bool wrap)
    {
        return n[wrap ? (i % n.Length + n.Length) % n.Length : System.Math.Clamp(i, 0, n.Length - 1)];
    }
}
