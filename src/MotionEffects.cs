using UnityEngine;
 
/// Small library for extensions syntax for motion effects movement.
/// Example:
/// 	// Set the strength to 30% and drag to 80
///		
///		void Update(){
///			Vector3 CalendarFriendNextPos = newObjScript.transform.position;
///		
///			transform.position = LerpSpring(this.transform.position, CalendarFriendNextPos, ref velocity, 0.8f, 0.3f);
///		}
public static class MotionEffects
    {
		/// <param name="currentPos">A Vector3 of the current position</param>
    public static Vector3 LerpSpring(this Vector3 currentPos, Vector3 targetPos, ref Vector3 velocity, float drag= 0.6f, float strength= 0.15f) {
        // Damped spring step: velocity keeps drag of itself and gains strength times the gap. With
        // the defaults, going from 0 toward 10 at rest, the first step moves to 1.5.
        Vector3 force = targetPos - currentPos;
        
        force *= strength;
        // The caller owns velocity through ref, so it must persist between calls.
        velocity *= drag;
        velocity += force;
        currentPos += velocity;
		
		return currentPos;
    }
}
