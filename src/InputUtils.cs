/*
 * Tells whether the pointer is over a UI element of the current EventSystem. On Android and iOS it
 * checks the first touch by finger id and returns false when there is no touch; on other platforms
 * it checks the mouse.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputUtils
{
    public static bool IsPointerOverGameObject()
    {
        //check touch
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            }
            return false;
        }

        //check mouse
        return EventSystem.current.IsPointerOverGameObject();
    }
}
