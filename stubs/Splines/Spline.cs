// Stand-in for the spline package's Spline: its SplineNode children in order, joined by Hermite (Catmull-Rom) curves.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    static readonly HermiteInterpolator hermite = new HermiteInterpolator();

    public SplineNode[] SplineNodes
    {
        get
        {
            List<SplineNode> nodes = new List<SplineNode>();
            foreach (Transform child in transform)
            {
                SplineNode n = child.GetComponent<SplineNode>();
                if (n != null) nodes.Add(n);
            }
            return nodes.ToArray();
        }
    }

    public GameObject AddSplineNode()
    {
        GameObject go = new GameObject("SplineNode", typeof(SplineNode));
        go.transform.parent = transform;
        return go;
    }

    public void RemoveSplineNode(SplineNode node)
    {
        node.transform.parent = null;
        Destroy(node.gameObject);
    }

    // param 0..1 runs over the whole spline, each node-to-node segment taking an equal share.
    public Vector3 GetPositionOnSpline(float param)
    {
        SplineNode[] n; Vector3[] p; int i; float t;
        if (!Locate(param, out n, out p, out i, out t))
            return p.Length == 1 ? p[0] : transform.position;
        return hermite.InterpolateVector(t, i, false, p, 0);
    }

    // Looks along the tangent, with up blended between the segment's nodes' up vectors.
    public Quaternion GetOrientationOnSpline(float param)
    {
        SplineNode[] n; Vector3[] p; int i; float t;
        if (!Locate(param, out n, out p, out i, out t))
            return n.Length == 1 ? n[0].transform.rotation : transform.rotation;
        return Quaternion.LookRotation(hermite.Tangent(t, i, false, p, 0), Vector3.Lerp(n[i].transform.up, n[i + 1].transform.up, t));
    }

    public float GetCustomValueOnSpline(float param)
    {
        SplineNode[] n; Vector3[] p; int i; float t;
        if (!Locate(param, out n, out p, out i, out t))
            return n.Length == 1 ? n[0].customValue : 0f;
        return Mathf.Lerp(n[i].customValue, n[i + 1].customValue, t);
    }

    // Length along the curve, summed over short chords.
    internal float Length()
    {
        Vector3[] p = Positions(SplineNodes);
        float len = 0f;
        for (int i = 0; i + 1 < p.Length; i++)
            for (int k = 0; k < 16; k++)
                len += (hermite.InterpolateVector((k + 1) / 16f, i, false, p, 0) - hermite.InterpolateVector(k / 16f, i, false, p, 0)).magnitude;
        return len;
    }

    static Vector3[] Positions(SplineNode[] n)
    {
        Vector3[] p = new Vector3[n.Length];
        for (int i = 0; i < n.Length; i++) p[i] = n[i].transform.position;
        return p;
    }

    bool Locate(float param, out SplineNode[] n, out Vector3[] p, out int i, out float t)
    {
        n = SplineNodes;
        p = Positions(n);
        i = 0;
        t = 0f;
        if (n.Length < 2)
            return false;
        float s = Mathf.Clamp01(param) * (n.Length - 1);
        i = System.Math.Min((int)s, n.Length - 2);
        t = s - i;
        return true;
    }
}

// Stand-in for the spline package's SplineNode: a control point (its transform) with a custom value.
public class SplineNode : MonoBehaviour
{
    public float customValue;
}
