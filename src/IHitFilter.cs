/*
 * Contract for an object that processes incoming damage data.
 */
using UnityEngine;

public interface IHitFilter
{
    void processDamage(DamageData damageData);
}
