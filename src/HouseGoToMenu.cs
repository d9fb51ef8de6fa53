using UnityEngine;

public class HouseGoToMenu : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnMouseDown()
    {
        ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
    }
}
