/*
 * Runs one endpoint of a drag-to-connect matching exercise and the 3D model shown beside it.
 * Pressing the point draws a UI line that follows the pointer. On release, the line is kept in the
 * connected color if the point the pointer last entered has the same pointId; that point is
 * recorded on the shared DynamicRelation. Otherwise an error is reported and the line is animated
 * away. Start loads the model through a VFS, places it at a child marker and applies random
 * variations coordinated with the sibling point. The Set*Values methods need to run before Start,
 * which reads what they store.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

namespace DynamicRelations {
    public class RelationPoint : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Shared by the points of one exercise: it holds the focused point, parents the drawn
        /// lines, and receives AddRelationDone and ConnectionError.
        /// </summary>
        public DynamicRelation dynamicRelation;
        /// <summary>
        /// Paired point. Start reads its started and variation flags, and a successful release
        /// recolors its image, so it has to be assigned before Start runs.
        /// </summary>
        public RelationPoint sibling;

        /// <summary>
        /// Points whose ids are equal under ordinal string comparison count as a correct pair.
        /// </summary>
        public string pointId;

        /// <summary>
        /// Line object created on each press. It is left in place on a match; otherwise it gets a
        /// Destroyer and the "Wrong" trigger.
        /// </summary>
        private GameObject line;
        private UILineRenderer lineRenderer;
        private RectTransform rectTransform;
        private int lineThickness = 12;
        private int padding = 8;
        public Color lineColor;
        public Color connectedlineColor;

        private Animator lineAnimator;
        public RuntimeAnimatorController lineAnimatorController;
        private GameObject relationLinePrefab;
        private GameObject connectorInit;
        private GameObject connectorEnd;
        private Transform connectorEndTransform;

        [HideInInspector]
        public Image image;
        private RectTransform worldObjectPosition;
        public DynamicRelationWorldObject prefab3DObj;
        public RuntimeAnimatorController worldObjectsAnimatorController;
        public Animator worldObjectAnimator;
        private Transform worldTransform;
        private int positionIndex;

        /// <summary>
        /// Chance, 0 to 100, that each variation is tried. A roll from Random.Range(0, 100) yields
        /// 0 to 99 and passes when it is at most this value, so 30 passes on 31 of 100 rolls. The
        /// separate zero check makes 0 switch a variation off entirely.
        /// </summary>
        [Header("Complexity")]
        public int rotationPercentage = 0;
        public int colorPercentage = 0;
        public int silhouettePercentage = 0;
        public int blurPercentage = 0;
        /// <summary>
        /// Largest extra Y rotation in degrees; the applied amount lies from half of it up to one
        /// less than it.
        /// </summary>
        public int rotationVariation;
        [Header("Variations Applied")]
        private bool rotationVariationApplied = false;
        private bool colorVariationApplied = false;
        private bool silhouetteVariationApplied = false;
        private bool blurVariationApplied = false;
        /// <summary>
        /// Chosen at random in Set3DWorldObject and read by the sibling to decide which of the two
        /// models' animators runs slower.
        /// </summary>
        public bool animatorDelayed = false;
        /// <summary>
        /// Set at the very end of Start, after the model exists and its variations are chosen, so
        /// the sibling can tell whether this point's flags are final.
        /// </summary>
        public bool started = false;
        private Camera cam;
        private VFS vfs;

        /// <summary>
        /// Stores the exercise, pairing id, model description, the parent for the 3D model, the
        /// connector prefab and an index that appears in the blur log message.
        /// </summary>
        public void SetValues(DynamicRelation dynamicRelation, string pointId, DynamicRelationWorldObject prefabWorldObject, Transform worldTransform, GameObject relationLinePrefab, int positionIndex) {
            this.dynamicRelation = dynamicRelation;
            this.pointId = pointId;
            this.prefab3DObj = prefabWorldObject;
            this.worldTransform = worldTransform;
            this.relationLinePrefab = relationLinePrefab;
            this.positionIndex = positionIndex;
        }

        public void SetLineShapeValues(int lineThickness, int internalPadding, Color lineColor, Color connectedlineColor) {
            this.lineThickness = lineThickness;
            this.padding = internalPadding;
            this.lineColor = lineColor;
            this.connectedlineColor = connectedlineColor;
        }

        public void SetVisibilityComplexityValues(int rotationPercentage, int colorPercentage, int silhouettePercentage, int blurPercentage, int rotationVariation) {
            this.rotationPercentage = rotationPercentage;
            this.colorPercentage = colorPercentage;
            this.silhouettePercentage = silhouettePercentage;
            this.blurPercentage = blurPercentage;
            this.rotationVariation = rotationVariation;
        }

        /// <summary>
        /// Builds the asset lookup. With an ABManager instance, assets come from asset bundles,
        /// registering the current language folder and then the root. Without one, assets come from
        /// a fixed local models path.
        /// </summary>
        void Start()
        {
            vfs = new VFS(new string[]{});
            if(ABManager.GetInstance() != null) {
                vfs.useAB=true;
                vfs.AddLocation("/" + DataManager.lang + "/");
                vfs.AddLocation("/");
            }
            else {
                vfs.AddLocation("AssetBundle/Experiences/Models/");
            }
            // Needs a GameObject named "Main Camera" with a Camera; it turns the marker's position
            // into a world point.
            this.cam = GameObject.Find("Main Camera").GetComponent<Camera>();
            this.rectTransform = transform as RectTransform;
            this.image = GetComponent<Image>();
            this.image.color = this.lineColor;
            // The model is created before started is set, so a sibling whose Start runs later sees
            // this point's final flags.
            this.Set3DWorldObject();
            this.started = true;
        }

        public void OnPointerDown(PointerEventData ped) {
            // Each press creates a fresh line under the DynamicRelation, copies this point's
            // localPosition, and tags it DynamicObject.
            this.line = new GameObject("LineRelation");
            this.line.AddComponent<CanvasRenderer>();
            this.line.tag = Tags.DynamicObject.ToString();
            var lineTransform = this.line.transform;
            lineTransform.parent = dynamicRelation.transform;
            lineTransform.localPosition = this.rectTransform.localPosition;

            this.lineRenderer = this.line.AddComponent<UILineRenderer>();
            this.lineRenderer.LineThickness = this.lineThickness;
            this.lineRenderer.color = this.lineColor;

            // The line runs from its own origin to the pointer. Subtracting the point's world
            // position from Input.mousePosition gives a pixel offset when the canvas renders as
            // screen space overlay, where world units equal pixels.
            this.lineRenderer.Points = new Vector2[] {
                Vector2.zero, Input.mousePosition - rectTransform.position
            };

            // Two connector copies from the prefab mark both ends. They are children of the line,
            // so they go away with it, and only the end one follows the pointer.
            this.connectorInit = Instantiate(relationLinePrefab, this.rectTransform.position, Quaternion.identity, this.lineRenderer.transform);
            this.connectorEnd = Instantiate(relationLinePrefab, this.rectTransform.position, Quaternion.identity, this.lineRenderer.transform);
            this.connectorInit.name = "RelationLineConnectorA";
            this.connectorEnd.name = "RelationLineConnectorB";
            this.connectorEndTransform = connectorEnd.transform;
        }

        public void OnDrag(PointerEventData ped) {
            this.lineRenderer.Points = new Vector2[] {
                Vector2.zero, Input.mousePosition - rectTransform.position
            };
            this.connectorEndTransform.position = ped.position;
        }

        public void OnPointerUp(PointerEventData ped) {
            // A match needs a focused point other than this one with the same pointId. For
            // example, dragging from one "A" point and releasing over the other "A" passes.
            // Releasing over "B", over empty space or back on this point fails.
            if (dynamicRelation.focusedRelationPoint != null && dynamicRelation.focusedRelationPoint != this && dynamicRelation.focusedRelationPoint.pointId.Equals(this.pointId)) {
                // Snaps the line end to the matched point's centre instead of the last pointer
                // position.
                this.lineRenderer.Points = new Vector2[] {
                    Vector2.zero, dynamicRelation.focusedRelationPoint.transform.position - rectTransform.position
                };
                this.connectorEndTransform.position = dynamicRelation.focusedRelationPoint.transform.position;

                // With raycastTarget off, neither matched point gets pointer events any more, so
                // the pair cannot be pressed again or become the focused point.
                this.image.raycastTarget = false;
                dynamicRelation.focusedRelationPoint.image.raycastTarget = false;

                dynamicRelation.AddRelationDone();
                this.lineRenderer.color = this.connectedlineColor;

                this.connectorInit.GetComponent<Image>().color = this.connectedlineColor;
                this.connectorEnd.GetComponent<Image>().color = this.connectedlineColor;
                this.image.color = this.connectedlineColor;
                this.sibling.image.color = this.connectedlineColor;
            } else {
                // Any miss reports to the exercise and animates the line with the "Wrong" trigger;
                // the connectors go with it as its children.
                dynamicRelation.ConnectionError();
                this.line.AddComponent<Destroyer>();
                this.lineAnimator = this.line.AddComponent<Animator>();
                this.lineAnimator.runtimeAnimatorController = this.lineAnimatorController;
                this.lineAnimator.SetTrigger("Wrong");
            }
        }

        /// <summary>
        /// Entering and leaving set the shared focus on DynamicRelation, which OnPointerUp reads.
        /// Leaving clears it whichever point holds it.
        /// </summary>
        public void OnPointerEnter(PointerEventData ped) {
            dynamicRelation.focusedRelationPoint = this;
        }

        public void OnPointerExit(PointerEventData ped) {
            dynamicRelation.focusedRelationPoint = null;
        }

        /// <summary>
        /// Builds the model hierarchy: a holder under worldTransform scaled by scaleModifier, then
        /// an animated node at the marker's world point with the configured rotation, then the
        /// loaded prefab beneath it offset by positionFix. The prefab copy then loses its colliders
        /// and Extra-tagged children and may be mirrored. It also gets at most one of blur, tint or
        /// silhouette, plus an optional rotation.
        /// </summary>
        private void Set3DWorldObject() {
            this.worldObjectPosition = this.rectTransform.Find("3DObjectPosition") as RectTransform;
            var prefab = this.worldObjectPosition.GetComponent<RawImage>();
            if(!this.dynamicRelation.debug) {
                // In debug mode the marker's RawImage stays visible.
                Destroy(prefab); // Hide prefab from canvas
            }

            Vector3 worldPosition;
            // The marker's own position is passed as the screen point and projected into its
            // rectangle's plane through the main camera.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(worldObjectPosition, worldObjectPosition.position, this.cam, out worldPosition);

            var prefabWorldObject = vfs.Get<GameObject>(this.prefab3DObj.assetName, true);
            // Create Parent Object
            var prefabWorldInstace = new GameObject(prefabWorldObject.name);
            var prefabWorldInstaceTransform = prefabWorldInstace.transform;
            prefabWorldInstaceTransform.SetParent(this.worldTransform);
            prefabWorldInstaceTransform.localScale = Vector3.one*this.dynamicRelation.scaleModifier;
            prefabWorldInstace.tag = Tags.DynamicObject.ToString();

            // Create World Object
            var worldObjectGO = new GameObject(prefabWorldObject.name + " (AnimatorController)");
            var worldObject = worldObjectGO.transform;
            // The animated node starts at zero scale, so it is not visible until its scale
            // changes.
            worldObject.localScale = Vector3.zero;

            worldObject.SetParent(prefabWorldInstaceTransform);
            worldObject.position = worldPosition;
            worldObject.rotation = Quaternion.Euler(this.prefab3DObj.rotation);
            worldObject.tag = Tags.DynamicObject.ToString();

            this.worldObjectAnimator = worldObjectGO.AddComponent<Animator>();
            this.worldObjectAnimator.runtimeAnimatorController = this.worldObjectsAnimatorController;

            // Parent relation of World Object
            GameObject worldObjectInstance = GameObject.Instantiate(prefabWorldObject, Vector3.zero, Quaternion.identity, worldObjectGO.transform);
            var wObjectInstanceTransform = worldObjectInstance.transform;
            wObjectInstanceTransform.localPosition = this.prefab3DObj.positionFix;
            wObjectInstanceTransform.localRotation = Quaternion.identity;
            
            // Destroy removes the colliders at the end of the frame, so they remain for the rest
            // of this one.
            var colliders = worldObjectInstance.GetComponentsInChildren<Collider>();
            foreach(var collider in colliders) {
                Destroy(collider);
            }

            // Half the time the X scale is negated, mirroring the model.
            float scaleXRandomized = Random.Range(0f, 1f) > 0.5f ? this.prefab3DObj.scale.x : -this.prefab3DObj.scale.x;
            wObjectInstanceTransform.localScale = new Vector3(scaleXRandomized, this.prefab3DObj.scale.y, this.prefab3DObj.scale.z);

            DeleteExtraObjects(worldObjectInstance);

            // Blur is tried first, then tint, then silhouette. Each returns true when applied, so
            // a point gets at most one of them.
            if(!SetBlurVariationToWorldObject(worldObject, worldObjectInstance)) {
                if(!SetColorTintVariationToWorldObject(worldObject)) {
                    SetSilhouetteVariationToWorldObject(worldObject);
                }
            }

            SetRotationVariationToWorldObject(worldObject);

            var instanceAnimatorWO = worldObjectInstance.GetComponentInChildren<Animator>();
            this.animatorDelayed = Random.Range(0f, 1f) > 0.5f;

            // With two points that name each other as sibling, exactly one model animator is
            // slowed to 0.75. The point that starts first is slowed when its own coin came up
            // delayed; the later point is slowed when the first was not delayed. For instance, a
            // false animatorDelayed on the first leaves it at normal speed and slows the second.
            if((this.sibling.started && !this.sibling.animatorDelayed || !this.sibling.started && this.animatorDelayed) && instanceAnimatorWO != null) {
                instanceAnimatorWO.speed = 0.75f;
            }
        }

        private void SetRotationVariationToWorldObject(Transform worldObject) {
            // The zero check keeps a percentage of 0 from passing on a roll of 0.
            if(rotationPercentage != 0 && Random.Range(0, 100) <= rotationPercentage) {
                Vector3 eulerAngles = worldObject.rotation.eulerAngles;
                // This uses the int overload, so the maximum is excluded: a variation of 30 gives
                // 15 to 29 degrees, added to or subtracted from Y at random.
                float rotationFactor = Random.Range(this.rotationVariation/2, this.rotationVariation);
                eulerAngles.y = Random.Range(0f, 1f) > 0.5f ? eulerAngles.y + rotationFactor : eulerAngles.y - rotationFactor;
                worldObject.rotation = Quaternion.Euler(eulerAngles);
            }
        }

        private bool SetColorTintVariationToWorldObject(Transform worldObject) {
            // Skipped when the sibling already has a blur, tint or silhouette.
            if(!this.sibling.blurVariationApplied && !this.sibling.colorVariationApplied && !this.sibling.silhouetteVariationApplied && colorPercentage != 0 && Random.Range(0, 100) <= colorPercentage) {
                this.colorVariationApplied = true;
                Debug.Log("Setting color to world object");
                var colorRandomized = Random.ColorHSV();
                // Only the random hue is kept; saturation and value are fixed at 0.9, so every
                // tint has the same strength.
                Color.RGBToHSV(colorRandomized, out float h, out float s, out float v);
                s = 0.9f;
                v = 0.9f;
                colorRandomized = Color.HSVToRGB(h, s, v);
                SetColor(worldObject, colorRandomized);
                return true;
            }
            return false;
        }

        private bool SetSilhouetteVariationToWorldObject(Transform worldObject) {
            if(!this.sibling.blurVariationApplied && !this.sibling.colorVariationApplied && !this.sibling.silhouetteVariationApplied && silhouettePercentage != 0 && Random.Range(0, 100) <= silhouettePercentage) {
                this.silhouetteVariationApplied = true;
                Debug.Log("Setting silhouette to world object");
                var colorRandomized = Color.black;
                SetColor(worldObject, colorRandomized);
                return true;
            }
            return false;
        }

        private bool SetBlurVariationToWorldObject(Transform worldObject, GameObject gameObjectInstance) {
            if( !this.sibling.blurVariationApplied && !this.sibling.colorVariationApplied && !this.sibling.silhouetteVariationApplied && blurPercentage != 0 && Random.Range(0, 100) <= blurPercentage) {
                Debug.Log("Setting blur to world object on: " + this.positionIndex);
                this.blurVariationApplied = true;
                // Moves the animated node and every descendant, prefab copy included, onto layer
                // 21.
                var transforms = worldObject.gameObject.GetComponentsInChildren<Transform>();
                foreach(Transform transform in transforms) {
                    transform.gameObject.layer = 21;
                }
                return true;
            }
            return false;
        }

        private void SetColor(Transform worldObject, Color newColor) {
            Renderer[] renderers = worldObject.GetComponentsInChildren<Renderer>();
            foreach(var renderer in renderers) {
                // Renderer.materials hands back per-renderer material instances, so the color
                // affects only this model. The edited array is assigned back afterwards.
                Material[] materials = renderer.materials;

                for(int j = 0; j < materials.Length; j++) {
                    materials[j].SetColor("_Color", newColor);
                }
                renderer.materials = materials;
            }
        }

        /// <summary>
        /// Plays the model's "ScaleDown" trigger, plays "Destroy" on the line if one was drawn, and
        /// enables this point's own Animator. Start must have run, since it creates the model's
        /// animator.
        /// </summary>
        public void DestroyWorldObject() {
            this.worldObjectAnimator.enabled = true;
            this.worldObjectAnimator.SetTrigger("ScaleDown");

            if(this.line != null) {
                this.line.AddComponent<Destroyer>();
                this.lineAnimator = this.line.AddComponent<Animator>();
                this.lineAnimator.runtimeAnimatorController = this.lineAnimatorController;
                this.lineAnimator.SetTrigger("Destroy");
            }

            GetComponent<Animator>().enabled = true;
        }

        /// <summary>
        /// Destroys every descendant tagged Extra. The array is collected up front, so destroying a
        /// parent does not change which objects are visited.
        /// </summary>
        private void DeleteExtraObjects(GameObject worldObject) {
            // Delete unneccesary objects
            var childTransforms = worldObject.GetComponentsInChildren<Transform>();
            for(int j = 0; j < childTransforms.Length; j++) {
                if(childTransforms[j].tag == Tags.Extra.ToString()) {
                    Destroy(childTransforms[j].gameObject);
                }
            }
        }

        /// <summary>
        /// Returns the size of the world-space box enclosing the model's renderer bounds, or zero
        /// when there are no renderers. The first renderer seeds the box whatever its tag, and
        /// later ones tagged Extra are skipped.
        /// </summary>
        private Vector3 GetAbsoluteScaleWithBounds(GameObject worldObject){
            Vector3 result = Vector3.zero;
            Vector3 min;
            Vector3 max;
            var renderers = worldObject.GetComponentsInChildren<Renderer>();
            if(renderers.Length > 0)  {
                min = renderers[0].bounds.min;
                max = renderers[0].bounds.max;

                for(int j = 1; j < renderers.Length; j++) {
                    if(renderers[j].tag != Tags.Extra.ToString()) {
                        if (renderers[j].bounds.min.x < min.x) {
                            min.x = renderers[j].bounds.min.x;
                        }
                        if (renderers[j].bounds.min.y < min.y) {
                            min.y = renderers[j].bounds.min.y;
                        }
                        if (renderers[j].bounds.min.z < min.z) {
                            min.z = renderers[j].bounds.min.z;
                        }
                        if (renderers[j].bounds.max.x > max.x) {
                            max.x = renderers[j].bounds.max.x;
                        }
                        if (renderers[j].bounds.max.y > max.y) {
                            max.y = renderers[j].bounds.max.y;
                        }
                        if (renderers[j].bounds.max.z > max.z) {
                            max.z = renderers[j].bounds.max.z;
                        }
                    }
                }
                result = max - min;
            }
            Debug.Log("Abs Scale for: " + gameObject.name + ", " + result.ToString());
            return result;
        }
    }

}
