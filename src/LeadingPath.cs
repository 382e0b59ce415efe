using UnityEngine;


[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class LeadingPath : MonoBehaviour
{
    
    private Mesh mesh;

    public float angle = 5.0f;
    public float startRadius = 70.0f;
    public float endRadius = 60.0f;
    public float width = 4f;
    public float textureScaleMultiply = -0.1f;

    public void updateMesh(Vector3 startNormal, Vector3 endNormal)
    {
        if (mesh == null)
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().sharedMesh = mesh;
        }
        else
        {
            mesh.Clear();
        }

        int steps = Mathf.CeilToInt(Vector3.Angle(startNormal, endNormal) / angle);

        var startRotation = Quaternion.FromToRotation(Vector3.up, startNormal);
        var endRotation = Quaternion.FromToRotation(Vector3.up, endNormal);

        var vertices = new Vector3[(steps + 1) * 2];
        var uv = new Vector2[(steps + 1) * 2];

        var indices = new int[steps * 6];

        for (int i = 0; i < steps; i++)
        {
            var s1Rotation = Quaternion.Lerp(startRotation, endRotation, (float)i / steps);
            var s2Rotation = Quaternion.Lerp(startRotation, endRotation, (float)(i + 1) / steps);

            var s1 = s1Rotation * Vector3.up;
            var s2 = s2Rotation * Vector3.up;

            var innerVector = (s2 - s1).normalized;
            var center = (s1 + s2) / 2f;
            var side = Vector3.Cross(innerVector, center.normalized).normalized * width / 2.0f;

            var s1Angle = Quaternion.Angle(s1Rotation, endRotation);
            var s2Angle = Quaternion.Angle(s2Rotation, endRotation);

            float radius = Mathf.Lerp(startRadius, endRadius, (float)(i + 1) / steps);

            if (i == 0)
            {
                float r1 = Mathf.Lerp(startRadius, endRadius, (float)(i + 0) / steps);
                vertices[0] = s1 * r1 + side;
                vertices[1] = s1 * r1 - side;

                uv[0] = new Vector2(0, s1Angle * textureScaleMultiply);
                uv[1] = new Vector2(1, s1Angle * textureScaleMultiply);
            }
            vertices[i * 2 + 2] = s2 * radius + side;
            vertices[i * 2 + 3] = s2 * radius - side;

            uv[i * 2 + 2] = new Vector2(0, s2Angle * textureScaleMultiply);
            uv[i * 2 + 3] = new Vector2(1, s2Angle * textureScaleMultiply);


            indices[i * 6 + 0] = i * 2 + 0;
            indices[i * 6 + 1] = i * 2 + 2;
            indices[i * 6 + 2] = i * 2 + 3;
            indices[i * 6 + 3] = i * 2 + 0;
            indices[i * 6 + 4] = i * 2 + 3;
            indices[i * 6 + 5] = i * 2 + 1;
        }

        mesh.vertices = vertices;
        mesh.uv = uv;

        mesh.triangles = indices;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    float timer = 0f;
    public Vector2 textureOffset;
    void Update()
    {
        timer += Time.deltaTime;
        GetComponent<Renderer>().material.mainTextureOffset = textureOffset * timer;
    }
}
