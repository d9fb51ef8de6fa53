/*
 * Snaps a horizontal ScrollRect so that the child nearest the screen's horizontal centre becomes
 * the selected item, enlarging it and its neighbours and raising their sorting orders. Each Update
 * measures every child's x distance from centerPos, picks the nearest one and tells every
 * ScrollRectSnapItem whether it is active. While no drag is in progress, it then eases the content
 * toward that item. MoveToChildAtIndex and SelectNextItem set a pending target that replaces the
 * nearest item as the snap goal until that target becomes the nearest. Start builds the arrays
 * that Update indexes, so it must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public RectTransform            canvas;               //Canvas
    [HideInInspector]
    public ScrollRect               scrollRect;           //Reference to scrollRect component
    /// <summary>
    /// Signed x offsets from centerPos; a positive value means the child is right of centre, which
    /// sets the direction LerpToItem moves the content.
    /// </summary>
    private float[]                 childrenDistances;    //Distances between center and children
    //Key field to get item position precisely and determine selected item
    public Transform[]              childObjs;           //Children reference
    private ScrollRectSnapItem[]    childObjScrollSnapItem;
    private int                     centerPos;  
    private bool                    dragging;
    private float                   minDistance;  
    private Transform               minItemTransform;  
    private Vector2                 contentAnchoredPos;
    private int                     itemWidth;
    public AudioClip                changeSelectionClip;

    private AudioSource             audioSrc;
    public System.Action<ScrollRectSnapItem> selectionClicked;
    private Vector2                 positionToNear; //Auxiliar position to do ancoredPosition LERP
    [Range(1f, 2f)]
    public float                    itemMaxScale;
    /// <summary>
    /// While true, clickSelectedIndex replaces the nearest child as the snap target until that
    /// child becomes the nearest.
    /// </summary>
    private bool                    moveToClickedItem = false;
    private int                     clickSelectedIndex = 0;
    private int                     selectionSoundTimesPlayed = 0;
    
    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    void Start()
    {
        // Half the screen width, compared with each child's position.x; it is also the distance at
        // which the extra scale in SetItemsScaleAndOrders falls to zero.
        centerPos = Screen.width / 2;

        //Fill children vars
        childObjs = new Transform[scrollRect.content.childCount];
        childObjScrollSnapItem = new ScrollRectSnapItem[childObjs.Length];
        childrenDistances = new float[childObjs.Length];

        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            childObjs[i] = scrollRect.content.GetChild(i).transform;
            childObjScrollSnapItem[i] = childObjs[i].GetComponent<ScrollRectSnapItem>();
            // Every child of content needs a ScrollRectSnapItem component, which is given this
            // snapper and its own index.
            childObjScrollSnapItem[i].Init(this, i);
            // Keeps the list the same length as childObjs, so Update can assign by index; the list
            // is created at its declaration, before Start runs.
            childrenDistancesAbs.Add(0);

        }

        contentAnchoredPos = scrollRect.content.anchoredPosition;
        itemWidth = (int)(scrollRect.content.GetChild(0).GetComponent<RectTransform>().rect.width);
        // Loads the selection clip through ABManager when an instance exists, otherwise from
        // Resources.
        if(ABManager.GetInstance() != null)
            changeSelectionClip = ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/water_pick", "water_pick");
        else
            changeSelectionClip = Resources.Load<AudioClip>("AssetBundle/Sounds/Sound FX/water_pick");
        // An AudioSource must sit on the same object as this component.
        audioSrc = GetComponent<AudioSource>();
        audioSrc.clip = changeSelectionClip;
    }
    List<float> childrenDistancesAbs = new List<float>();
    /// <summary>
    /// -1 matches no child, so the first Update always counts as a selection change.
    /// </summary>
    private int itemSelectedIndex = -1;
    void Update()
    {
        for (int i = 0; i < childObjs.Length; i++)
        {
            childrenDistancesAbs[i] = Mathf.Abs(childObjs[i].position.x - centerPos);
            childrenDistances[i] = (childObjs[i].position.x - centerPos);
            // Resets every child's scale each frame; SetItemsScaleAndOrders then enlarges only the
            // selected item and its two neighbours.
            childObjs[i].localScale = Vector2.one;
        }
        minDistance = childrenDistancesAbs.Min();

        // On a tie, IndexOf returns the lowest index.
        int currentItemIndex = childrenDistancesAbs.IndexOf(minDistance);            
        
        if(!currentItemIndex.Equals(itemSelectedIndex))
        {            
            itemSelectedIndex = currentItemIndex;     
            //Invoke action when item selected change           
            SetActionsOnSelectionChange();   
            // No sound during a click-driven move, because MoveToChildAtIndex already played one.
            if(!moveToClickedItem)
            {
                PlaySelectionSound();
            }
        }
        // Keeps refreshing the active states until the clicked item becomes the nearest, then ends
        // the click-driven move.
        if(moveToClickedItem)
        {
            SetActionsOnSelectionChange();   
            if(clickSelectedIndex.Equals(itemSelectedIndex))
            {
                moveToClickedItem = false;
            }        
        }
        minItemTransform = childObjs[itemSelectedIndex];
        SetItemsScaleAndOrders();
        // Easing pauses while the user drags so it does not fight the pointer.
        if (!dragging)
            LerpToItem();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragging = false;
    }

    void LerpToItem()
    {        
        // Points the easing at the clicked item; the next Update then sees a different nearest
        // index and reselects it.
        if(moveToClickedItem && !itemSelectedIndex.Equals(clickSelectedIndex))
        {
            itemSelectedIndex = clickSelectedIndex;
        }
       if(childrenDistancesAbs[itemSelectedIndex] > 0)
        {
            positionToNear = scrollRect.content.anchoredPosition;
            // Each frame the content covers deltaTime × 2.5 of the gap; with a gap of 100 to the
            // right and deltaTime 0.02, it shifts 5 units left.
            if (childrenDistances[itemSelectedIndex] > 0)
                positionToNear.x = Mathf.Lerp(positionToNear.x, positionToNear.x - childrenDistancesAbs[itemSelectedIndex], Time.deltaTime * 2.5f);
            else
                positionToNear.x = Mathf.Lerp(positionToNear.x, positionToNear.x + childrenDistancesAbs[itemSelectedIndex], Time.deltaTime * 2.5f);

            scrollRect.content.anchoredPosition = positionToNear;
        }        
    }

    void SetItemsScaleAndOrders()
    {
        // With itemMaxScale 1.5, centerPos 400 and distance 100, the scale is 1 + 0.5 × 0.75 =
        // 1.375; it reaches 1.5 only at the exact centre.
        minItemTransform.localScale = Vector2.one  +  (Vector2.one * (itemMaxScale-1)) * Mathf.Clamp01( 1 - (childrenDistancesAbs[itemSelectedIndex] / centerPos));

        //Change Sorting Order
        childObjScrollSnapItem[itemSelectedIndex].SetSortingOrder(3);        
        childObjScrollSnapItem[itemSelectedIndex].leftSibling.SetSortingOrder(2);
        childObjScrollSnapItem[itemSelectedIndex].leftSibling.t.localScale = Vector2.one  +  (Vector2.one * (itemMaxScale-1)) * Mathf.Clamp01( 1 - (childrenDistancesAbs[GetLeftSiblingIndex()] / centerPos));

        childObjScrollSnapItem[itemSelectedIndex].rightSibling.SetSortingOrder(2);
        childObjScrollSnapItem[itemSelectedIndex].rightSibling.t.localScale = Vector2.one  +  (Vector2.one * (itemMaxScale-1)) * Mathf.Clamp01( 1 - (childrenDistancesAbs[GetRightSiblingIndex()] / centerPos));

        // Items two steps away get order 1, below the neighbours' 2 and the selected item's 3.
        childObjScrollSnapItem[itemSelectedIndex].leftSibling.leftSibling.SetSortingOrder(1);
        childObjScrollSnapItem[itemSelectedIndex].rightSibling.rightSibling.SetSortingOrder(1);
    }

    int GetLeftSiblingIndex()
    {
        // Wraps around; with 5 items, the left neighbour of index 0 is index 4.
        int sibilingIndex = itemSelectedIndex - 1;
        if(sibilingIndex < 0)
        {
            sibilingIndex = childObjs.Length - 1;

        }
        return sibilingIndex;
    }
    
    int GetRightSiblingIndex()
    {
        int sibilingIndex = itemSelectedIndex + 1;
        if(sibilingIndex >= childObjs.Length)        
        {
            sibilingIndex = 0;
        }
        return sibilingIndex;
    }
    
    void SetActionsOnSelectionChange()
    {
        childObjScrollSnapItem[itemSelectedIndex].ActivatedCard();
        for(int i =0 ; i < childObjScrollSnapItem.Length; i++)
        {
            if(i == itemSelectedIndex)
            {
                childObjScrollSnapItem[i].ActivatedCard();        
            }else
            {
                childObjScrollSnapItem[i].DeactivatedCard();        
            }
        }
    }

    /// <summary>
    /// A tap on the selected (centred) card raises selectionClicked instead of
    /// moving.
    /// </summary>
    public void MoveToChildAtIndex(int childIndex)
	{        
        // A different index starts a click-driven move; the already selected index instead raises
        // selectionClicked.
        if(!itemSelectedIndex.Equals(childIndex))
        {
            clickSelectedIndex = childIndex;
            moveToClickedItem = true;
            PlaySelectionSound();
            
        }
        else if(selectionClicked != null)
        {
            
            selectionClicked(childObjScrollSnapItem[childIndex]);
        }   
	}

    public void SelectNextItem()
    {
        int nextItemIndex = GetRightSiblingIndex();
        MoveToChildAtIndex(nextItemIndex);
    }

    public ScrollRectSnapItem GetSelectedItem()
    {
        return childObjScrollSnapItem[itemSelectedIndex];
    }

    public void DisableScrolling()
    {
        scrollRect.enabled = false;
        // Also disables this component, which stops Update and with it all snapping and scaling.
        this.enabled = false;
    }

    public void EnableScrolling()
    {
        scrollRect.enabled = true;
        this.enabled = true;
    }
    void PlaySelectionSound()
    {
        // Post-increment makes the first call silent, so the selection made on the first Update
        // plays nothing.
        if(selectionSoundTimesPlayed++ > 0)
        {
            audioSrc.Play();
        }
    }
}
