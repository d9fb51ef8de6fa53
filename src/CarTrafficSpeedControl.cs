/*
 * Marks a traffic speed zone by its control type and its speed cap.
 */
using UnityEngine;

public class CarTrafficSpeedControl : MonoBehaviour {
    public TrafficSpeedControl type;
    public float maxSpeed;
}
