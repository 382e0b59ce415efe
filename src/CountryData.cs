/*
 * Holds per-country settings as a ScriptableObject asset, falling back to the asset's own name
 * when no title or texture is set.
 */
using UnityEngine;

public class CountryData : ScriptableObject
{
	public string title; // null/empty to use file name
	public Texture2D uniqueProfile;
	public Texture2D texture; // null to use flag/name
	public bool micronation;
	public Mesh bodyMesh;
	public bool nonBall;


	public ObjectData mustEquip;
	public ObjectData[] highChanceEquips = new ObjectData[0];
	public ObjectData[] highChanceEquipsWhenInDifficult = new ObjectData[0];
	[System.Serializable]
	public class SpecialSpeech{
		public string category;
		public string text;
	}
	public SpecialSpeech[] specialSpeeches = new SpecialSpeech[0];

	public Texture2D getTexture ()
	{
		// With no texture assigned, loads flag/<asset name> from Resources; Unity's bool check
		// also treats a destroyed texture as unset.
		return texture ? texture : Resources.Load<Texture2D>("flag/" + name);
	}

	public string getTitle ()
	{
		if (! string.IsNullOrEmpty(title))
			return title;
		// An asset named new_zealand gives NEW ZEALAND.
		return name.Replace("_", " ").ToUpperInvariant();
	}
}
