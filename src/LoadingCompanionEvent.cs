/*
 * On Awake, sets the main camera's background to this colour.
 */
using UnityEngine;

public class LoadingCompanionEvent : MonoBehaviour
{
    public Color cameraBgColor;

    private void Awake()
    {
        Camera.main.backgroundColor = cameraBgColor;
    }
}
