/*
 * Collectible coin that shrinks away and is destroyed once its lifespan runs out. When it takes
 * damage with no sender, it adds one to TempData.current.coinRecord and spawns hitEffect.
 */
using UnityEngine;
using DG.Tweening;

public class Coin : MonoBehaviour, IHittable
{
    private bool isGotten;

    public GameObject hitEffect;
    public float lifespan = 10f;

    void Update()
    {
        // Once lifespan reaches zero or below, this block no longer runs, so the shrink tween
        // starts only once. A coin whose lifespan starts at zero or below never expires.
        if (lifespan > 0f)
        {
            lifespan -= Time.deltaTime;
            if (lifespan <= 0f)
            {
                transform.DOScale(0f, 1f).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
                return;
            }
        }
    }

    public void damage(DamageData damageData)
    {
        if (damageData.sender != null)
        {
            // Damage that has a sender leaves the coin untouched, so only damage with a null
            // sender collects it.
            return;
        }
        // isGotten stops a second hit, before destruction completes, from counting the coin twice.
        if (!isGotten)
        {
            TempData.current.coinRecord++;
            isGotten = true;
            Instantiate(hitEffect, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
    
    public float getHealthRate()
    {
        return 1.0f;
    }
}
