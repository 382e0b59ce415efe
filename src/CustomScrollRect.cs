/*
 * ScrollRect content moves are only cached here; Update then applies the latest cached position,
 * so several writes in one frame become one.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Resources;

[ExecuteInEditMode]
[SelectionBase]
public class CustomScrollRect : UnityEngine.UI.ScrollRect
{

	Vector2 posCache;
	bool posUpdate;

	protected override void SetContentAnchoredPosition (Vector2 position)
	{
		posUpdate = true;
		posCache = position;
	}

	void Update ()
	{
		if (posUpdate) {
			posUpdate = false;
			base.SetContentAnchoredPosition (posCache);
		}
	}
}
