/*
 * Grows and scrolls a tap marker over lifespan seconds, then destroys it. Its scale runs from half
 * to one and a half times the original, while the texture's vertical offset follows curve.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour
{
    public float lifespan = 1;
    float timer = 0;

    public AnimationCurve curve = new AnimationCurve(new Keyframe[]
    {
        new Keyframe(0, 0), new Keyframe(1, 1)
    });

    Material material;
    Vector3 oriScale;
    private void Start()
    {
        // Renderer.material gives this object its own material instance, so the offset does not
        // affect other effects.
        material = GetComponent<Renderer>().material;
        oriScale = transform.localScale;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        material.SetTextureOffset("_MainTex", new Vector2(1, -0.5f + curve.Evaluate(timer / lifespan)));
        transform.localScale = oriScale * (0.5f + timer / lifespan);
        if (timer > lifespan)
        {
            Destroy(gameObject);
        }
    }
}
