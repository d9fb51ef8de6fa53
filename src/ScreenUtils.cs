/*
 * Camera and screen size helpers that read Camera.main and Screen.
 */
using UnityEngine;

public class ScreenUtils : System.Object
{
    public static float getFrustrumHeight(float z)
    {
        // Gives the perspective view height at distance z: with a 60 degree field of view and z
        // 10, 2 * 10 * tan 30° ≈ 11.55.
        return 2.0f * z * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    public static float getFrustrumWidth(float z)
    {
        return getFrustrumHeight(z) * Camera.main.aspect;
    }

    public static float DeviceDiagonalSizeInInches()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        // Returns the diagonal in pixels: 1080 by 1920 gives about 2203.
        return Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
    }

    public static float GetOrthographicScreenWidth()
    {
        float screenRatio = (float) Screen.width / (float) Screen.height;

        float width = screenRatio * Camera.main.orthographicSize;
        return 2f * width;
    }
}
