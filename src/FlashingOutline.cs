/*
 * Animates an outline color on one material slot of this object's renderer. Start finds the first
 * slot that holds originalMaterial and swaps in a private copy, so other objects that share the
 * asset are left as they were. If no slot matches, the component removes itself. Update then
 * blends _OutlineColor between color1 and color2 over time.
 */
using UnityEngine;

public class FlashingOutline : MonoBehaviour {
    public Color color1 = Color.white;
    public Color color2 = Color.black;

    public float period = 1f;
    public Material originalMaterial;

    Material material;

	// Use this for initialization
	void Start ()
    {

        var r = GetComponent<Renderer>();
        if(r == null)
        {
            Destroy(this);
            return;
        }

        var materials = r.sharedMaterials;
        for (int i = 0; i < materials.Length; ++i)
        {
            if(materials[i] == originalMaterial)
            {
                materials[i] = material = Instantiate(originalMaterial);
                break;
            }
        }

        if (material == null)
        {
            Destroy(this);
        }

        r.sharedMaterials = materials;

	}
	
	// Update is called once per frame
	void Update () 
    {
        // PingPong goes from 0 to 1 over one period and back over the next, so a full cycle takes
        // 2 * period; with period 1, time 0.5 and time 1.5 both give an even blend.
        material.SetColor("_OutlineColor", Color.Lerp(color1, color2, Mathf.PingPong(Time.time / period, 1)));
	}
}
