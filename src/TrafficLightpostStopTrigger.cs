/*
 * Holds a reference to a traffic lightpost and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.Events;

public class TrafficLightpostStopTrigger : MonoBehaviour {
  public TileTrafficLightpost trafficLightPost;
}
