/*
 * Plays rolling and impact sounds for a physics ball. Collision enter and exit events keep a count
 * of current contacts, and Update sets the rolling volume from the ball's speed while that count
 * is above zero. Impacts are judged in the parent's local space, so tilting the parent does not
 * change which contacts count.
 */
using UnityEngine;

public class MazeSphere : MonoBehaviour {

    public AudioSource hitFx, rollFx;
    public float minMagSound = 2;
    public float rollFxVolume = 0.5f;
    public float hitFxVolume = 0.5f;
    public float hitFac = 0.3f;
    public float velFac = 0.3f;

    int collc = 0;

    Vector3 ln,lp;

    // Start is called before the first frame update
    void Start() {

    }

    void OnCollisionExit(Collision collision) {
        collc--;
    }

    void OnCollisionEnter(Collision collision) {
        collc++;
        Vector3 pp = this.transform.parent.worldToLocalMatrix.MultiplyPoint(collision.contacts[0].point);
        // Only contacts no lower than 0.1 below the ball's centre count, so floor contact plays no
        // hit. A hit plays on a new normal (dot below 0.6) or after a move of more than 0.3 along
        // it.
        if(pp.y >= this.transform.parent.worldToLocalMatrix.MultiplyPoint(this.transform.position).y - 0.1f) {
            Vector3 normal = this.transform.parent.worldToLocalMatrix.MultiplyVector(collision.contacts[0].normal);
            if (Vector3.Dot(normal, ln) < 0.6f || Mathf.Abs(Vector3.Dot((pp - lp), ln)) > 0.3f) {
                if (collision.relativeVelocity.magnitude > minMagSound) {
                    hitFx.volume = hitFxVolume * Mathf.Clamp01(collision.relativeVelocity.magnitude * hitFac);
                    hitFx.Play();
                }
            }
            lp = pp;
            ln = normal;
        }
    }
    // Update is called once per frame
    void Update() {
        rollFx.volume = collc > 0 ? Mathf.Clamp01(this.GetComponent<Rigidbody>().velocity.magnitude * velFac) * rollFxVolume : 0;
    }

}
