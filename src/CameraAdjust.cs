using System;
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
	private int ManualWidth;

	private int ManualHeight;

	private int manualHeight;

	public CameraAdjust()
	{
	}

	private void Awake()
	{
		this.ManualWidth = 1280;
		this.ManualHeight = 720;
	}

	private void Start()
	{
		// When the screen is taller than 16:9, the reference height is grown to keep 1280 units of
		// width; e.g. 1080x1920 gives 1280/1080*1920 = 2276.
		if (Convert.ToSingle(Screen.height) / (float)Screen.width > Convert.ToSingle(this.ManualHeight) / (float)this.ManualWidth)
		{
			this.manualHeight = Mathf.RoundToInt(Convert.ToSingle(this.ManualWidth) / (float)Screen.width * (float)Screen.height);
		}
		else
		{
			this.manualHeight = this.ManualHeight;
		}
		Camera component = base.GetComponent<Camera>();
		float single = Convert.ToSingle(this.manualHeight) / (float)this.ManualHeight;
		// Scales field of view by manualHeight/720, so a wider-than-reference screen keeps the
		// original value (ratio 1).
		component.fieldOfView = component.fieldOfView * single;
	}
}
