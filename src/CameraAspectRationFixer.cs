/*
 * At start, shrinks the camera viewport about its centre so its height-to-width ratio equals
 * aspect_ratio, leaving the cut space empty.
 */
using UnityEngine;

public class CameraAspectRationFixer : MonoBehaviour
{
    public float aspect_ratio;
    Camera camera;

     void Start() {
        camera = GetComponent<Camera>();

        float x0 = camera.rect.xMin * Screen.width;
        float x1 = camera.rect.xMax * Screen.width;
        float y0 = camera.rect.yMin * Screen.height;
        float y1 = camera.rect.yMax * Screen.height;

        var ratio = (y1 - y0) / (x1 - x0);

        // A 1920x1080 full-screen viewport has ratio 0.5625; with aspect_ratio 1 the width becomes
        // 1080 around 960, so x runs from 420 to 1500. A higher ratio instead trims height.
        if(ratio < aspect_ratio) {
            float center = (x1 + x0) * 0.5f;
            float newWidth = (y1 - y0) / aspect_ratio;
            x1 = center + newWidth /2;
            x0 = center - newWidth / 2;
        } else {
            float center = (y0 + y1) * 0.5f;
            float newHeight = (x1 - x0) *aspect_ratio;
            y0 = center - newHeight /2;
            y1 = center + newHeight/2;
        }
        
        camera.rect = new Rect(x0/Screen.width, y0/Screen.height, (x1 - x0)/ Screen.width, (y1 - y0)/Screen.height);
    
    }

}
