/*
 * Plain class carrying one damage event: sender, amount, type, direction and flags.
 */
using UnityEngine;

public class DamageData{
	public UnityEngine.Object sender;
	public float damage;
	public float sin;
	public bool ignoreHappiness = false;
	public enum DamageType{
		Normal,
		Electric,
		Bounce,
	}
	public DamageType type = DamageType.Normal;
	public Vector3 direction = Vector3.zero;
	public bool used;
}
