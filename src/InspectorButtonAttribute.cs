/*
 * Marks a field with the name of a method and a button width for inspector use; AttributeUsage
 * allows it only on fields.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute {
 
 
  /// <summary>
  /// Static and writable, so a change affects only attributes created afterwards, which copy it
  /// into their own width.
  /// </summary>
  public static float kDefaultButtonWidth = 80;
 
	public readonly string MethodName;
 
	private float _buttonWidth = kDefaultButtonWidth;
 
 
	public InspectorButtonAttribute(string MethodName) {
		this.MethodName = MethodName;
	}
 
	public float ButtonWidth {
		get { return _buttonWidth; }
		set { _buttonWidth = value; }
	}
}
