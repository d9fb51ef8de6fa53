/*
 * Forwards the camera and RequestWakeLook requests to CompassJNI, returning each result.
 */
using UnityEngine;

public class Permissions
{
	public static bool RequestCamera()
	{
		return CompassJNI.requestCamera();
	}

    public static bool RequestWakeLook()
    {
        return CompassJNI.requestWakeLook();
    }
}
