using UnityEngine;

public class HealthUI : MonoBehaviour
{
    public Transform target;

    private IHittable targetHittable;
    private Renderer renderer;
    private Material material;
    public float radius;
    public void init()
    {
        targetHittable = target.GetComponent<IHittable>();
        renderer = GetComponent<Renderer>();
        material = renderer.material;
    }

    private void LateUpdate()
    {
        if (target)
        {
            material.SetFloat("_Progress", targetHittable.getHealthRate());

            transform.position = target.position + target.up * radius * 0.5f + target.up * radius * 0.5f;
            transform.rotation = Camera.main.transform.rotation;

            renderer.enabled = Camera.main.transform.InverseTransformPoint(transform.position).z < Camera.main.transform.InverseTransformPoint(Vector3.zero).z + 40;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
