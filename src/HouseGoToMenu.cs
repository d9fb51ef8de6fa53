using UnityEngine;

public class HouseGoToMenu : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Empty, so clicking the house does nothing.
    /// </summary>
    private void OnMouseDown()
    {
    }
}
