/*
 * Shows smoothed frame time and frames per second in the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSDisplay : MonoBehaviour
{
	float deltaTime;

	void Update()
	{
		Text text = GetComponent<Text>();
		// Moves the average a tenth of the way each frame: a 20 ms average and a 30 ms frame give
		// 21 ms.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		int w = Screen.width, h = Screen.height;
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		text.color = new Color(0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;

		text.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	}
}
