// Stand-in for the BaryCentricDistance helper: closest point on a mesh, searched over all its triangles.
using UnityEngine;

public class BaryCentricDistance
{
    public struct Result
    {
        public int triangle;
        public Vector3 closestPoint;
    }

    readonly Vector3[] vertices;
    readonly int[] triangles;

    public BaryCentricDistance(Mesh mesh)
    {
        vertices = mesh.vertices;
        triangles = mesh.triangles;
    }

    // triangle is the index of the nearest triangle (-1 for a mesh without triangles).
    public Result GetClosestTriangleAndPoint(Vector3 point)
    {
        Result r = new Result { triangle = -1, closestPoint = point };
        float best = float.MaxValue;
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            Vector3 c = Closest(point, vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]]);
            float d = Dot(c - point, c - point);
            if (d < best)
            {
                best = d;
                r.triangle = i / 3;
                r.closestPoint = c;
            }
        }
        return r;
    }

    // Finds which vertex, edge or face region of triangle abc holds p's projection.
    static Vector3 Closest(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 ab = b - a, ac = c - a, ap = p - a;
        float d1 = Dot(ab, ap), d2 = Dot(ac, ap);
        if (d1 <= 0f && d2 <= 0f) return a;
        Vector3 bp = p - b;
        float d3 = Dot(ab, bp), d4 = Dot(ac, bp);
        if (d3 >= 0f && d4 <= d3) return b;
        float vc = d1 * d4 - d3 * d2;
        if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
        Vector3 cp = p - c;
        float d5 = Dot(ab, cp), d6 = Dot(ac, cp);
        if (d6 >= 0f && d5 <= d6) return c;
        float vb = d5 * d2 - d1 * d6;
        if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
        float va = d3 * d6 - d5 * d4;
        if (va <= 0f && d4 >= d3 && d5 >= d6) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
        float s = 1f / (va + vb + vc);
        return a + ab * (vb * s) + ac * (vc * s);
    }

    static float Dot(Vector3 u, Vector3 v) { return u.x * v.x + u.y * v.y + u.z * v.z; }
}
