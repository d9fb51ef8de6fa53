using UnityEngine;

public class AspectRatioFit : MonoBehaviour
{
    public float baseScale = 1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // In portrait, scale shrinks by width/height; for 1080x1920 and base 1 that is 0.5625.
        // Landscape leaves the last scale untouched.
        if(Screen.width < Screen.height) {
            transform.localScale = Vector3.one * (baseScale * Screen.width / Screen.height);
        }
    }
}
