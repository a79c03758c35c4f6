/*
 * Returns screen width over height as a float; for example, 1920 by 1080 gives about 1.78.
 */
using UnityEngine;

public class CameraUtils
{
	public static float GetAspectRatio( )
	{
		return (float)Screen.width / Screen.height;
	}
}
