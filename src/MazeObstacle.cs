using UnityEngine;

public class MazeObstacle : MonoBehaviour {

    public System.Action onCollide;

    // Start is called before the first frame update
    void Start() {

    }

    /// <summary>
    /// Only objects whose names start with "sphere" raise onCollide.
    /// </summary>
    private void OnTriggerEnter(Collider collider) {

        if (collider.gameObject.name.StartsWith("sphere")) {
            Debug.Log("colliding!");

            if (onCollide != null) {
                onCollide();
            }

        }


    }


    // Update is called once per frame
    void Update() {

    }

}
