/*
 * Switches a crosswalk's tiles between a walk layer and a not-walk layer to follow its traffic
 * lightpost. Up to four tiles entering its trigger are collected and reparented under it, and the
 * light state is applied to them at once. After the fourth tile the box collider is resized. While
 * the companion is on the lines, a red light never makes the crossing not walkable, and a leave
 * counts only if confirmed after a short delay. Clicking the crossing on red while the companion
 * is off it plays a spoken tip with a banner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PedestrianLines : MonoBehaviour {
    public TileTrafficLightpost trafficLightPost;
    private CompanionBehavior companion;
    public List<TileBasic> tilesOnPedestrianLines = new List<TileBasic>();

    const int TILE_WALK = 17;
    const int TILE_NOT_WALK = 12;

    private UnityAction trafficLightsChange;
    private bool citizenOverLines;
    private float timeOverPedestrianLines;

    private AudioClip trafficLightRedMessageClip;

    private IEnumerator exitsValidator;

    private void Start() {
        trafficLightsChange = new UnityAction(HandleTrafficLightsChange);
        // The delegate is stored so OnDestroy can remove the same instance it added.
        trafficLightPost.lightsChangeEvent.AddListener(trafficLightsChange);

        trafficLightRedMessageClip = Resources.Load<AudioClip>("Companion/Sounds/Instructions/" + DataManager.lang.ToString() + "/companion_tips_cross_the_street_peatonal_traffic_light_is_red");

        if (WorldManager.instance != null) {
            companion = WorldManager.instance.GetCompanion().GetComponent<CompanionBehavior>();
        }
    }

    private void OnTriggerEnter(Collider other) {
        // Stops collecting once four tiles are held, and ignores a tile it already holds.
        if (tilesOnPedestrianLines.Count < 4) {
            TileBasic tile = other.gameObject.GetComponent<TileBasic>();

            if (tile != null && !tilesOnPedestrianLines.Contains(tile)) {
                tilesOnPedestrianLines.Add(tile);
                tile.transform.SetParent(transform);

                // Applies the current light state at once to the new tile and the ones already
                // collected.
                HandleTrafficLightsChange();

                if (tilesOnPedestrianLines.Count == 4) {
                    // The box collider is resized once, when the fourth tile arrives.
                    GetComponent<BoxCollider>().size = new Vector3(2, 1, 2);
                }
            }
        }
    }

    private void OnTriggerStay(Collider other) {
        if (other.gameObject.CompareTag(Tags.COMPANION.ToString())) {
            citizenOverLines = true;
            // Grows every physics step the companion stays inside; exiting resets it to zero.
            timeOverPedestrianLines += Time.deltaTime;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag(Tags.COMPANION.ToString())) {
            timeOverPedestrianLines = 0;

            if (exitsValidator != null) {
                StopCoroutine(exitsValidator);
            }

            // Restarts the check so that only the latest exit is validated.
            exitsValidator = ValidateIfExits();
            StartCoroutine(exitsValidator);
        }
    }

    private IEnumerator ValidateIfExits() {
        yield return new WaitForSeconds(0.25f);

        // If the companion came back within 0.25 s, OnTriggerStay has made the time nonzero and it
        // still counts as on the lines. Otherwise the flag clears and the light state is applied
        // again, so a red light now makes the tiles not walkable.
        if (timeOverPedestrianLines == 0) {
            citizenOverLines = false;
            HandleTrafficLightsChange();
        }
    }

    private void HandleTrafficLightsChange() {
        if (trafficLightPost.IsGreen()) {
            SetPedestrianLinesWalkable();
        } else {
            // On red, the layers are left as they are while the companion is on the lines.
            if (!citizenOverLines) {
                SetPedestrianLinesNotWalkable();
            }
        }
    }

    public void SetPedestrianLinesWalkable() {
        for (int i = 0; i < tilesOnPedestrianLines.Count; i++) {
            tilesOnPedestrianLines[i].gameObject.layer = TILE_WALK;
        }

        gameObject.layer = TILE_WALK;
    }

    public void SetPedestrianLinesNotWalkable() {
        for (int i = 0; i < tilesOnPedestrianLines.Count; i++) {
            tilesOnPedestrianLines[i].gameObject.layer = TILE_NOT_WALK;
        }

        gameObject.layer = TILE_NOT_WALK;
    }

    private void OnDestroy() {
        trafficLightPost.lightsChangeEvent.RemoveListener(trafficLightsChange);
    }

    private void ShowCompanionMessage(AudioClip clip, string text, float duration) {
        // Does nothing when there is no companion or when it is already speaking.
        if (companion != null && !companion.IsSpeaking()) {
            ViewManager.instance.bannerCompanion.SetDobleLineSize(text);
            ViewManager.instance.bannerCompanion.ShowMessage(duration, false);

            companion.Say(clip);
        }
    }

    private void OnMouseUp() {
        if (!trafficLightPost.IsGreen() && !citizenOverLines) {
            // The banner text is looked up by the clip's name, and the banner stays for the clip's
            // length plus three seconds.
            ShowCompanionMessage(
                trafficLightRedMessageClip,
                DataManager.instance.GetTextActivities(trafficLightRedMessageClip.name),
                trafficLightRedMessageClip.length + 3
            );
        }
    }
}
