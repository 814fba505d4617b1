/*
 * Widens the attached camera's field of view when the screen's height-to-width ratio exceeds
 * 720/1280, scaling it once in Start by the fitted height over 720.
 */
using System;
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
	private int ManualWidth;

	private int ManualHeight;

	private int fittedHeight;

	private void Awake()
	{
		this.ManualWidth = 1280;
		this.ManualHeight = 720;
	}

	private void Start()
	{
		// E.g. 1024x768 gives 0.75 > 0.5625, so fittedHeight = round(1280 / 1024 * 768) = 960 and
		// the field of view grows by 960/720, about 1.33.
		if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(this.ManualHeight) / this.ManualWidth)
		{
			this.fittedHeight = Mathf.RoundToInt(Convert.ToSingle(this.ManualWidth) / Screen.width * Screen.height);
		}
		else
		{
			this.fittedHeight = this.ManualHeight;
		}
		Camera cam = base.GetComponent<Camera>();
		float scale = Convert.ToSingle(this.fittedHeight) / this.ManualHeight;
		// Scales field of view by fittedHeight/720, so a wider-than-reference screen keeps the
		// original value (ratio 1).
		cam.fieldOfView = cam.fieldOfView * scale;
	}
}
