/*
 * Shows or hides the guide by setting the animator's "show" bool.
 */
using UnityEngine;

public class SpaceGuide : MonoBehaviour
{
    public Animator anim;

    public void hide()
    {
        anim.SetBool("show", false);
    }

    public void show()
    {
        anim.SetBool("show", true);
    }
}
