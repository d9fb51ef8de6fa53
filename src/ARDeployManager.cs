/*
 * Turns touches into a hold-then-drag gesture for AR content, but only while the pets manager is
 * in AR mode. Each frame, Update raycasts from the first touch. Dragging over a collider tagged
 * ARObject starts the CountTimeMoving coroutine. Once that coroutine sets enableToMove, further
 * drags over any collider call SetPositionContainerAR. A touch that ends over a collider runs
 * StopTimeToMove, which clears movingObject and enableToMove, so the next drag has to wait again.
 * Start hides AnchorStage, or logs an error and stops if it is unassigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

public class ARDeployManager : MonoBehaviour
{
    [Tooltip("Contain the AR object to display in plane.")]
    public Transform containerAR;
    [Tooltip("The floor of plane.")]
    public GameObject floor;
    [Tooltip("The ground plane to use.")]
    public GameObject AnchorStage;
    [Tooltip("The panel finder")]
    public GameObject panelFinder;

    private GameObject _previousAnchor;

    [Header("PET MANAGER")]
    public PetsManager petsManager;

    [HideInInspector]
    public Touch touch;
    /// <summary>
    /// Set on any hit on an ARObject collider. It is cleared only when another collider is hit
    /// before moving is enabled, and it is not reset when the touch ends.
    /// </summary>
    public bool touchedARObject;

    public void Awake()
    {
    }

    public void Start()
    {
        if (AnchorStage == null)
        {
            Debug.LogError("< AnchorStage must be specified >");
            return;
        }
        AnchorStage.SetActive(false);
    }

    Ray ray;
    RaycastHit hitPoint;
    IEnumerator coTimeToMove;
    const float TIME_TO_MOVE = 1;
    /// <summary>
    /// Seconds counted by CountTimeMoving, in 0.25 s steps toward TIME_TO_MOVE.
    /// </summary>
    float tS;
    /// <summary>
    /// movingObject stops a continuing drag from starting a second timer. enableToMove turns true
    /// once the timer reaches TIME_TO_MOVE.
    /// </summary>
    bool movingObject, enableToMove;
    void Update()
    {
        if (petsManager.inARMode && Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            ray = Camera.main.ScreenPointToRay(touch.position);
            if (Physics.Raycast(ray, out hitPoint, Mathf.Infinity))
            {
                if (hitPoint.collider.CompareTag("ARObject"))
                {
                    touchedARObject = true;
                    Debug.Log("<> Hit tag AR object: " + hitPoint.collider.name);

                    if (touch.phase == TouchPhase.Moved)
                    {
                        Debug.Log("\t<> Try Moving");
                        if (!movingObject)
                        {
                            movingObject = true;
                            coTimeToMove = CountTimeMoving();
                            StartCoroutine(coTimeToMove);
                        }

                        if (enableToMove)
                        {
                            Debug.Log("\t<> ...Enable => Moving");
                            SetPositionContainerAR();
                        }
                    }
                }
                else
                {
                    Debug.Log("<> Other hit collider: " + hitPoint.collider.name);
                    // Once moving is enabled, the drag keeps moving the content even when the
                    // finger passes over a different collider.
                    if (enableToMove)
                    {
                        Debug.Log("\t<> ...Enable => Moving OTHER");
                        SetPositionContainerAR();
                    }
                    else
                        touchedARObject = false;
                }

                // Checked only when the ray hit something this frame, so a touch that ends over
                // empty space leaves the timer state unchanged.
                if (touch.phase == TouchPhase.Ended)
                {
                    Debug.Log("<> TOUCH ENDED ");
                    if (coTimeToMove != null)
                        StopTimeToMove();
                }
            }
           
        }
    }

    public void SetPositionContainerAR()
    {

    }

    public void Move()
    {
        if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
        {
            SetPositionContainerAR();
        }
    }

    public void RotateToLookCamera(GameObject obj)
    {
        // Keeps the object's own height so that LookAt turns it only around the vertical axis
        // toward the camera.
        Vector3 targetPostition = new Vector3(Camera.main.transform.position.x,
                                       obj.transform.position.y,
                                       Camera.main.transform.position.z);

        obj.transform.LookAt(targetPostition);
    }

    IEnumerator CountTimeMoving()
    {
        Debug.Log("<> CountTimeMoving");
        tS = 0;
        // 0.25 is exact in binary, so tS runs 0.25, 0.5, 0.75, 1.0 and equals TIME_TO_MOVE after
        // four waits, about one second of holding.
        while (tS < TIME_TO_MOVE)
        {
            yield return new WaitForSeconds(0.25f);
            tS += 0.25f;
            if (tS == TIME_TO_MOVE)
            {
                Debug.Log("<> Enable to move");
                enableToMove = true;
                break;
            }
        }
    }

    /// <summary>
    /// Resets both flags even when no timer is running.
    /// </summary>
    void StopTimeToMove()
    {
        if (coTimeToMove != null)
            StopCoroutine(coTimeToMove);

        movingObject = false;
        enableToMove = false;
    }
}
