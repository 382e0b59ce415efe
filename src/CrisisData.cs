/*
 * Defines a crisis as a ScriptableObject asset: its kind, source object, icon, tutorial data, hit
 * points, decay and happiness rates, score and flags.
 */
using UnityEngine;

public class CrisisData : ScriptableObject
{
	public Sprite icon;
	public enum CrisisType{
		CountryAction,
		Character,
		Event,
		Other,
	}
	public CrisisType crisisType;
	public Object source;
	public float scoreMatch;
	public TutorialPanel.Data instructionData;
	public float hp = 1f;
	/// <summary>
	/// The inspector shows both rates as 0..1 sliders.
	/// </summary>
	[Range(0f,1f)]
	public float reducePerSecond = 0.01f;
	[Range(0f,1f)]
	public float happinessEarn = 0.01f;
	public int score = 10;
	public float level = 1;
	public bool bigBoss;
	public bool preventSpawning;
}
