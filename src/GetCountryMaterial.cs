using UnityEngine;

public class GetCountryMaterial : MonoBehaviour
{
    public Material replaceMaterial;

    private void Start()
    {
        var b = GetComponentInParent<CountryBallBase>();
        if (b == null)
        {
            return;
        }
        var material = b.getFlagMaterial();
        var renderer = GetComponent<Renderer>();

        var materials = renderer.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i] == replaceMaterial)
            {
                materials[i] = material;
            }
        }
        renderer.sharedMaterials = materials;
    }
}
