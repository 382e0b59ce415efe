/*
 * Flies a missile along a quadratic Bezier curve using a DOTween tween, then damages hittable
 * objects where it lands. init places it at startPos and tweens a parameter from 0 to 1 over
 * duration. On completion it spawns the hit effect, damages each IHittable found above colliders
 * within effectiveRadius of endPos, and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class TinyMissile : MonoBehaviour {

    Vector3 startPosition;
    Vector3 controlPosition;
    Vector3 endPosition;

    public Object sender;
    public GameObject hitEffectSource;
    public float damage = 1;
    public float effectiveRadius = 10;

    public void init(Vector3 startPos, Vector3 controlPos, Vector3 endPos, float duration)
    {
        transform.position = startPos;

        float t = 0;
        DOTween.To((delegate() { return t; }), delegate(float pNewValue)
        {
            // The nested lerps give the Bezier point. At 0.5 it is a quarter of start, half of
            // control and a quarter of end.
            transform.position = Vector3.Lerp(Vector3.Lerp(startPos, controlPos, pNewValue), Vector3.Lerp(controlPos, endPos, pNewValue), pNewValue);
            t = pNewValue;
        }, 1, duration).SetEase(Ease.Linear).OnComplete(delegate()
        {
            GameObject eff = Instantiate(hitEffectSource);
            eff.transform.position = eff.transform.up = endPos;

            foreach (Collider collider in Physics.OverlapSphere(endPos, effectiveRadius))
            {
                // Each collider is checked on its own, so an object with several colliders in
                // range is damaged once per collider.
                IHittable hit=(IHittable)collider.GetComponentInParent(typeof(IHittable));
                if (hit != null)
                {
                    hit.damage(new DamageData()
                    {
                        damage = damage,
                        sender = sender,
                    });
                }
            }


            Destroy(gameObject);
        });
    }

}
