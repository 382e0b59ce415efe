using UnityEngine;

public class SphereDetect
{

    
}
