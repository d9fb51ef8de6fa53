/*
 * Runs one endpoint of a simpler drag-to-connect match without 3D models. Pressing draws a line
 * under lineParent with round connectors at both ends. On release the canvas is raycast at the
 * pointer. The first hit carrying a different RelationPointSimple with the same pointId locks the
 * line in the connected color and fires onCorrectMatch. If there is no such hit, the line is
 * animated away and onWrongMatch fires. The raycaster, line parent and colors have to be assigned
 * before the first press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.ProceduralImage;
using System;

namespace DynamicRelations
{
    public class RelationPointSimple : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Canvas Raycast Attributes")]
        public GraphicRaycaster mRaycaster;
        public EventSystem mEventSystem;

        public RelationPointSimple sibling;

        public string pointId;
        public int lineThickness = 6;
        /// <summary>
        /// Share of the connector offsets trimmed away; 0.15 multiplies them by 0.925.
        /// </summary>
        public float paddingPercentage = 0.15f;
        private float aspectRatioModifier = 0.5622189f;

        private GameObject line;
        private UILineRenderer lineRenderer;
        private RectTransform rectTransform;
        public Color lineColor;
        public Color connectedlineColor;
        private Animator lineAnimator;
        public RuntimeAnimatorController lineAnimatorController;
        public Transform lineParent;

        // Connectors
        private GameObject connectorInit;
        private GameObject connectorEnd;
        private Transform connectorEndTransform;

        [HideInInspector]
        public Action<RelationPointSimple> onCorrectMatch;
        [HideInInspector]
        public Action<RelationPointSimple> onWrongMatch;
        [HideInInspector]
        public Image image;

        public void SetValues(string pointId, int positionIndex) {
            this.pointId = pointId;
        }

        public void SetLineShapeValues(int lineThickness, Color lineColor, Color connectedlineColor) {
            this.lineThickness = lineThickness;
            this.lineColor = lineColor;
            this.connectedlineColor = connectedlineColor;
        }

        void Start()
        {
            this.rectTransform = transform as RectTransform;
            this.image = GetComponent<Image>();
        }

        /// <summary>
        /// Creates a round ProceduralImage parented to the current line at this point's position,
        /// so it works only after OnPointerDown has created lineRenderer. Offsets come from half
        /// the point's width: width 100 gives 50, halved to 25, times 0.925, so 23.125 inward on
        /// each side. Only x is used, for both axes.
        /// </summary>
        private GameObject GetConnectorPoint() {
            var lineConnector = new GameObject("ConnectorPoint", new Type[]{ typeof(ProceduralImage)});
            var lineConnectorImage = lineConnector.GetComponent<ProceduralImage>();
            lineConnectorImage.ModifierType = typeof(RoundModifier);
            lineConnectorImage.color = this.lineColor;
            lineConnector.transform.parent = this.lineRenderer.transform;
            lineConnector.transform.position = this.rectTransform.position;

            var connectorRectTransform = lineConnector.GetComponent<RectTransform>();
            var currentSizeDelta = this.rectTransform.sizeDelta/2f;
            
            connectorRectTransform.offsetMin = new Vector2(currentSizeDelta.x, currentSizeDelta.x)/2f * (1 - this.paddingPercentage / 2f);
            connectorRectTransform.offsetMax = new Vector2(-currentSizeDelta.x, -currentSizeDelta.x)/2f * (1 - this.paddingPercentage / 2f);
            
            return lineConnector;
        }

        public void OnPointerDown(PointerEventData ped) {
            this.line = new GameObject("LineRelation");
            this.line.AddComponent<CanvasRenderer>();
            this.line.tag = Tags.DynamicObject.ToString();
            var lineTransform = this.line.transform;
            lineTransform.parent = lineParent;
            lineTransform.position = this.rectTransform.position;

            this.lineRenderer = this.line.AddComponent<UILineRenderer>();
            this.lineRenderer.LineThickness = this.lineThickness;
            this.lineRenderer.color = this.lineColor;
            // The line ignores raycasts, so it does not show up among the release hits.
            this.lineRenderer.raycastTarget = false;

            this.lineRenderer.Points = new Vector2[] {
                Vector2.zero, Input.mousePosition - rectTransform.position
            };

            this.connectorInit = GetConnectorPoint();
            this.connectorEnd = GetConnectorPoint();
            
            this.connectorInit.name = "RelationLineConnectorA";
            this.connectorEnd.name = "RelationLineConnectorB";
            this.connectorEndTransform = connectorEnd.transform;

            // A fixed 25 by 25 size is set after the offsets from GetConnectorPoint.
            this.connectorInit.GetComponent<RectTransform>().sizeDelta = new Vector2(25f, 25f);
            this.connectorEnd.GetComponent<RectTransform>().sizeDelta = new Vector2(25f, 25f);
        }

        public void OnDrag(PointerEventData ped) {
            this.lineRenderer.Points = new Vector2[] {
                Vector2.zero, Input.mousePosition - rectTransform.position
            };
            this.connectorEndTransform.position = ped.position;
        }

        public void OnPointerUp(PointerEventData ped) {
            var raysastResults = new List<RaycastResult>();
            // The loop below stops at the first qualifying hit in this list.
            mRaycaster.Raycast(ped, raysastResults);
           
            RelationPointSimple hitResult = null;
            foreach(RaycastResult result in raysastResults){
                Debug.Log("Hit " + result.gameObject.name);
                // GetComponentInChildren also finds a point nested under the hit graphic.
                var possibleRelationPoint = result.gameObject.GetComponentInChildren<RelationPointSimple>();
               
                if(possibleRelationPoint != null && possibleRelationPoint.pointId == this.pointId && possibleRelationPoint != this) // Check match hits other relation point
                {
                    hitResult = result.gameObject.GetComponentInChildren<RelationPointSimple>();
                    break;
                }
            }
            if (hitResult != null) 
            {
                this.lineRenderer.Points = new Vector2[] {
                   Vector2.zero, hitResult.transform.position - rectTransform.position
                };

                this.connectorEndTransform.position = hitResult.transform.position;

                // Only this point stops taking pointer events; the matched point stays pressable.
                // EnableRaycast turns this one back on.
                this.image.raycastTarget = false;
                this.lineRenderer.color = this.connectedlineColor;
                this.connectorInit.GetComponent<Image>().color = this.connectedlineColor;
                this.connectorEnd.GetComponent<Image>().color = this.connectedlineColor;
                
                if(this.onCorrectMatch != null) {
                    this.onCorrectMatch(this);
                }
            }
            else
            {
                // A miss fades the line out with the "Wrong" trigger and a Destroyer component,
                // then notifies onWrongMatch.
                Debug.Log("Not Hitted Relation Point");
                this.line.AddComponent<Destroyer>();
                this.lineAnimator = this.line.AddComponent<Animator>();
                this.lineAnimator.runtimeAnimatorController = this.lineAnimatorController;
                this.lineAnimator.SetTrigger("Wrong");

                if(this.onWrongMatch != null)
                {
                    this.onWrongMatch(this);
                }
            }
        }

        /// <summary>
        /// Kept empty; matching uses the release raycast instead of hover focus.
        /// </summary>
        public void OnPointerEnter(PointerEventData ped) {
        }

        public void OnPointerExit(PointerEventData ped) {
        }

        public void EnableRaycast() {
            image.raycastTarget = true;
        }
    }
}
