/*
 * Marks this object's position in the Scene view with a blue sphere of radius 0.2.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {

	void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.2f);
    }
   
}
