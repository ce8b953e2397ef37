/*
 * Draws a bottom-right label showing smoothed frame time and frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EmptyGame.Misc
{
	public class FPSDisplayer : MonoBehaviour
	{
		float deltaTime = 0.0f;

		void Update()
		{
			// Exponential moving average with weight 0.1, e.g. average 0.016 and a 0.026 s frame
			// give 0.017, shown as "17.0 ms (59 fps)".
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}

		void OnGUI()
		{
			int w = Screen.width, h = Screen.height;

			GUIStyle style = new GUIStyle();
	
			Rect rect = new Rect(w * -0.02f, h * 0.96f, w, h * 0.02f);
			style.alignment = TextAnchor.LowerRight;
			style.fontSize = h * 2 / 100;
			style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
			GUI.Label(rect, text, style);
		}
	}
}
