// Stand-in for the spline package's BranchingSpline: moves a parameter along its splines, branching where their ends meet.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BranchingSpline : MonoBehaviour
{
    public List<Spline> splines = new List<Spline>();

    // Moves p by distance (world units, negative = back); at a spline's end the controller picks among the
    // other splines starting or ending there, and the rest of the distance continues on it.
    public void Advance(BranchingSplineParameter p, float distance, Func<BranchingSplineParameter, List<BranchingSplinePath>, BranchingSplinePath> controller)
    {
        if (p.spline == null)
        {
            if (splines.Count == 0)
                return;
            p.spline = splines[0];
        }
        for (int hops = 0; hops < 16 && distance != 0f; hops++)
        {
            float len = p.spline.Length();
            if (len <= 0f)
                return;
            float next = p.parameter + p.direction * distance / len;
            if (next >= 0f && next <= 1f)
            {
                p.parameter = next;
                return;
            }
            p.parameter = next > 1f ? 1f : 0f;
            distance = Math.Sign(distance) * Math.Abs(next - p.parameter) * len;
            Vector3 at = p.spline.GetPositionOnSpline(p.parameter);
            List<BranchingSplinePath> paths = new List<BranchingSplinePath>();
            foreach (Spline s in splines)
            {
                if (s == null || s == p.spline)
                    continue;
                if ((s.GetPositionOnSpline(0f) - at).magnitude < 0.01f) paths.Add(new BranchingSplinePath(s, 1));
                if ((s.GetPositionOnSpline(1f) - at).magnitude < 0.01f) paths.Add(new BranchingSplinePath(s, -1));
            }
            if (paths.Count == 0)
                return;
            BranchingSplinePath path = controller(p, paths);
            p.spline = path.spline;
            p.parameter = path.direction > 0 ? 0f : 1f;
            p.direction = path.direction * Math.Sign(distance);
        }
    }

    public Vector3 GetPosition(BranchingSplineParameter p)
    {
        Spline s = p.spline != null ? p.spline : splines.Count > 0 ? splines[0] : null;
        return s != null ? s.GetPositionOnSpline(p.parameter) : transform.position;
    }
}

// Stand-in for the spline package's BranchingSplineParameter: the current spline, the parameter on it (0..1),
// and which way along it counts as forward (1 or -1).
[Serializable]
public class BranchingSplineParameter
{
    public Spline spline;
    public float parameter;
    public int direction = 1;
}

// Stand-in for the spline package's BranchingSplinePath: a spline leaving a junction, 1 = from its start, -1 = from its end.
public class BranchingSplinePath
{
    public Spline spline;
    public int direction;

    public BranchingSplinePath(Spline spline, int direction)
    {
        this.spline = spline;
        this.direction = direction;
    }
}
