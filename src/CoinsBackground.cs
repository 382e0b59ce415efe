/*
 * Spawns coins at random points of a rectangle on this object's local XZ plane, tweens each
 * linearly up to local height distance over lifespan, then destroys it. The gizmo outlines the
 * same rectangle.
 */
using System;
using UnityEngine;

using DG.Tweening;

public class CoinsBackground : MonoBehaviour
{
    public GameObject coinSource;
    public Vector2 spawnArea = new Vector2(5.0f,5.0f);
    public float lifespan = 3.0f;

    float timer = 0.0f;


    public float distance = 5.0f;
    public float spawnPerSecond = 30.0f;

    public bool adjustRotation;
    public Vector3 rotation;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // timer counts the coins owed. Each whole unit spawns one coin and the fraction carries
        // over, so at 30 per second a 0.05 s frame adds 1.5, spawns one coin and leaves 0.5.
        timer += Time.deltaTime * spawnPerSecond;
        while(timer > 1.0f)
        {
            timer -= 1.0f;
            GameObject g = GameObject.Instantiate(coinSource);

            Vector3 localSpace = new Vector3();
            localSpace.x = Mathf.Lerp(-spawnArea.x / 2.0f, spawnArea.x / 2.0f, UnityEngine.Random.value);
            localSpace.z = Mathf.Lerp(-spawnArea.y / 2.0f, spawnArea.y / 2.0f, UnityEngine.Random.value);

            g.transform.position = transform.TransformPoint(localSpace);
            // The end point keeps the sampled x and z and changes only local y, so coins rise
            // straight along this object's up axis.
            localSpace.y = distance;
            g.transform.DOMove(transform.TransformPoint(localSpace), lifespan).SetEase(Ease.Linear);

            if(adjustRotation){
                g.transform.rotation = transform.rotation * Quaternion.Euler(rotation);
            }

            // Destruction is timed to lifespan, the same length as the tween, so each coin is
            // removed as it reaches the top.
            GameObject.Destroy(g, lifespan);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-spawnArea.x, 0, spawnArea.y) / 2.0f), transform.TransformPoint(new Vector3(spawnArea.x, 0, spawnArea.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(spawnArea.x, 0, spawnArea.y) / 2.0f), transform.TransformPoint(new Vector3(spawnArea.x, 0, -spawnArea.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(spawnArea.x, 0, -spawnArea.y) / 2.0f), transform.TransformPoint(new Vector3(-spawnArea.x, 0, -spawnArea.y) / 2.0f));
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-spawnArea.x, 0, -spawnArea.y) / 2.0f), transform.TransformPoint(new Vector3(-spawnArea.x, 0, spawnArea.y) / 2.0f));
    }
}
