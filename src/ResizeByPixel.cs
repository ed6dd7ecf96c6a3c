/*
 * When inspector values change, sets the main camera's orthographic size and this object's scale
 * so that one unit spans pixelSize pixels at screenHeight.
 */
using UnityEngine;

/// <summary>
/// ピクセルサイズでスケール変更する.
/// </summary>
public class ResizeByPixel : MonoBehaviour
{
	public int pixelSize;
	public float defaultSize = 1;
	public int screenHeight = 1920;

	void OnValidate()
	{
		if(pixelSize >= 1)
		{
			// Example: 1920 and 100 give an orthographic size of 9.6 and, with defaultSize 1, a
			// scale of 0.01.
			var orthographicSize = screenHeight * 0.5f / pixelSize;
			Camera.main.orthographicSize = orthographicSize;
		}
		defaultSize = Mathf.Max(0.0001f, defaultSize);
		if(pixelSize < 1)
			return;

		float size = defaultSize / pixelSize;
		transform.localScale = new Vector3(size, size, size);
	}
}
