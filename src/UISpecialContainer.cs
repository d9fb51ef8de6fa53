/*
 * Resizes UI containers through ViewManager once at Start, notifies listed objects, and in
 * landscape only rescales chosen rects by screen proportions. Awake caches the root RectTransform
 * and falls back to this object's own RectTransform when no containers are listed, so it must run
 * before Resize. Each listed GameObject receives an OnScreenResized message carrying the current
 * orientation.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISpecialContainer : MonoBehaviour {
    [System.Serializable]
    public class ScaleRectItem
    {
        public RectTransform rect;
        public bool fitWidth, fitHeight;
        /// <summary>
        /// A nonzero value replaces the default (1,1) start scale, but a set fit flag overwrites
        /// it.
        /// </summary>
        public Vector2 customScale;
        /// <summary>
        /// This multiplies the final x and y after any fit rule, so 1 leaves the computed scale
        /// unchanged.
        /// </summary>
        public float customMultiplier = 1.0f;
    }

    public List<ScaleRectItem> scaleRectItems = new List<ScaleRectItem>();
    public List<RectTransform> containers = new List<RectTransform>();
    public List<GameObject> onResizeCallbackGameObjects = new List<GameObject>();

    public bool noResizeW;
    public bool noResizeH;

    RectTransform rootCanvas;

    public void Awake() {
        rootCanvas = transform.root.GetComponent<RectTransform>();

        if(containers.Count == 0) {
            RectTransform rt = GetComponent<RectTransform>();
            if(rt != null) containers.Add(rt);
        }
    }

    // Start is called before the first frame update
    void Start() {
        Resize();
    }

    void Resize() {
        // Without a ViewManager instance nothing is resized and no callback is sent.
        if(ViewManager.instance != null) {
            ViewManager.ORIENTATION_SCREEN currentScreenOrientation = ViewManager.instance.GetOrientation();
            ViewManager.instance.ResizeUI(containers, rootCanvas, noResizeW, noResizeH);

            foreach(GameObject gameObject in onResizeCallbackGameObjects) {
                // SendMessage requires a receiver by default, so each listed object should have an
                // OnScreenResized method.
                gameObject.SendMessage("OnScreenResized", currentScreenOrientation);
            }

            // KEEP PADDINGS FOR HORIZONTAL MODE
            if(currentScreenOrientation == ViewManager.ORIENTATION_SCREEN.landscape) {
                foreach(ScaleRectItem item in scaleRectItems) {
                    Vector3 scale = Vector3.one;

                    if(item.customScale != Vector2.zero) scale = item.customScale;

                    float w = Screen.width;
                    float h = Screen.height;
                    // On a 1920x1080 screen t is 3000, so fitWidth gives 0.64 on both axes,
                    // fitHeight gives 0.36, and both flags give (0.64, 0.36).
                    float t = w + h;

                    if(item.fitWidth && item.fitHeight) {
                        scale.x = (w / t);
                        scale.y = (h / t);
                    } else if(item.fitWidth) {
                        scale.x = (w / t);
                        scale.y = (w / t);
                    } else if(item.fitHeight) {
                        scale.x = (h / t);
                        scale.y = (h / t);
                    }

                    Vector3 targetScale = new Vector3(scale.x * item.customMultiplier, scale.y * item.customMultiplier, 1f);
                    UIHandMove uiHandMove = item.rect.GetComponent<UIHandMove>();

                    if(uiHandMove != null) {
                        // Only x is tested: 0.64 exceeds 0.5, so the whole vector, z included,
                        // becomes 0.5 on the hand.
                        if(targetScale.x > 0.5f) targetScale = Vector3.one / 2f;

                        uiHandMove.startHidden = true;
                        uiHandMove.handToMove.localScale = targetScale;
                    } else {
                        item.rect.localScale = targetScale;
                    }
                }
            }
        }
    }
}
