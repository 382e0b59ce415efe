// Stand-in for the spline package's SplineMesh and its mesh modifiers: no mesh is built, the settings are kept.
using UnityEngine;

public class SplineMesh : MonoBehaviour
{
    public int segmentCount = 50;
}

public class SplineSineScaleModifier : MonoBehaviour
{
    public float offset;
    public float sinMultiplicator = 1f;
}

public class SplineTwistModifier : MonoBehaviour
{
    public float twistOffset;
}
