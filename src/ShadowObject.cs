using UnityEngine;
using System.Collections.Generic;

public class ShadowObject : MonoBehaviour {
    //for now i only support circular thing
    public float size = 1;
    public static List<ShadowObject> list = new List<ShadowObject>();
    

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
