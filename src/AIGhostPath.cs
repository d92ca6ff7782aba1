/*
 * Points the inherited path target at one of the live PatrolPoint objects, each equally likely.
 */
using UnityEngine;
using Pathfinding;

public class AIGhostPath : AIPath {
	
	public void RandomTarget() {
		GameObject[] points = GameObject.FindGameObjectsWithTag("PatrolPoint");
		target = points[Random.Range(0, points.Length)].transform;
	}
}
