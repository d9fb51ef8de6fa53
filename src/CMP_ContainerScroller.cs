/*
 * Scrolls the instruments container vertically by mouse drag. Init sizes a box collider to the
 * content so that OnMouseDown receives clicks, and Update follows the world-space mouse delta on y
 * only, ignoring drags that push further past minAxis or maxAxis.
 */
using UnityEngine;

public class CMP_ContainerScroller : MonoBehaviour
{
    bool mouseDown = false;
    Vector3 startMousePos;
    Vector3 startPos;

    Vector3 initialPosition;

    BoxCollider2D boxCollider2D;

    public float maxAxis = 10f;
    public float minAxis = 5f;

    public void Init(float colSize, float instSpacing)
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        initialPosition = transform.position;
        boxCollider2D.size = new Vector2(2, colSize);
        // Shifts the collider down so that it spans colSize below the pivot; e.g. colSize 10 and
        // instSpacing 2 give an offset of -4, covering local y from +1 to -9.
        boxCollider2D.offset = new Vector2(0f, -colSize / 2f + instSpacing / 2f);

    }

    public void OnMouseDown()
    {

        if (K5_GME_CMP.instance.instructionsMode) { return; }

        mouseDown = true;

        startPos = transform.position;
        startMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public void OnMouseUp()
    {
        mouseDown = false;
    }

    void Update()
    {
        if (mouseDown)
        {
            Vector3 diff = Camera.main.ScreenToWorldPoint(Input.mousePosition) - startMousePos;
            Vector3 position = startPos + diff;

            // The bounds use the current position and the total drag since the press, so once y is
            // below minAxis the container stays put until the pointer comes back above its start
            // point.
            if (transform.position.y < minAxis && diff.y < 0f)
            {
                return;
            }

            if (transform.position.y > maxAxis && diff.y > 0)
            {
                return;
            }

            position.x = initialPosition.x;
            position.z = initialPosition.z;

            transform.position = position;
        }
    }
}
