/*
 * Asset holding a weapon's icon, title and multi-line description; MainData matches weapons by
 * asset name.
 */
using UnityEngine;

public class PlayerWeaponData : ScriptableObject
{
    public Sprite icon;
    public string title;
    [Multiline]
    public string description;
}
