/*
 * Points the parent's AIGhostPath at anything entering this trigger unless it is already chasing a
 * Player-tagged target, and picks a random target when the chased collider leaves.
 */
using UnityEngine;
using Pathfinding;

public class PlayerDetection : MonoBehaviour {

	public AIGhostPath AIGP;
	
	void Awake() {
		AIGP = transform.parent.GetComponent<AIGhostPath>();	
	}
	
	void OnTriggerEnter(Collider c) {
		if (AIGP.target) {
			if (AIGP.target.tag != "Player") {
				AIGP.target = c.gameObject.transform;
			}
		} else {
			AIGP.target = c.gameObject.transform;		
		}
	}
	
	void OnTriggerExit(Collider c) { // lost sight of player
		if (c.transform == AIGP.target) {
			AIGP.RandomTarget();
		}
	}
}
