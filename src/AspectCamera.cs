using UnityEngine;

/// <summary>
/// Fits the 640 x 1136 layout into the screen.
/// </summary>
public class AspectCamera : MonoBehaviour {

	public float width = 640f;
	public float height = 1136f;

	// The viewport rect (0..1) of the layout; the whole screen when the shapes match.
	public Rect GetCameraRect()
	{
		float targetAspect = width / height;
		float screenAspect = (float)Screen.width / Screen.height;
		float scale = screenAspect / targetAspect;

		if(scale < 1f)
		{
			return new Rect(0, (1f - scale) / 2f, 1f, scale);
		}
		return new Rect((1f - 1f / scale) / 2f, 0, 1f / scale, 1f);
	}
}
