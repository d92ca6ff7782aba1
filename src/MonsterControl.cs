using UnityEngine;
using System.Collections;
using Pathfinding;

public class MonsterControl : MonoBehaviour {
	
	public GameObject splitEffect;
	public GameObject offspring;
	public int offspringQuantity = 2;
	public float spawnImpulse = 5.0f;
	public float StuckInterval = 4.0f;
	public float MinimalMagnitude = 1.0f;
	private AIGhostPath AIGP;
	private GameObject Player;
		
	void Awake() {
		AIGP = GetComponent<AIGhostPath>();
	}
	
	void Start() {
		Player = GameObject.FindWithTag("Player");
		AIGP.RandomTarget(); // move monsters to random patrol points

		StartCoroutine(CheckIfStuck(StuckInterval));	
	}
	
	/// <summary>
	/// Runs once per StuckInterval for the monster's lifetime by restarting itself. A monster
	/// slower than MinimalMagnitude gets a new random target, so one pinned against a wall or
	/// another monster starts moving again.
	/// </summary>
	IEnumerator CheckIfStuck(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if (rigidbody.velocity.magnitude < MinimalMagnitude) {
			AIGP.RandomTarget();
		}

		StartCoroutine(CheckIfStuck(StuckInterval));
	}
	
	void OnCollisionEnter(Collision c) {
		
		if (!GameManager.IsPlaying) {
			return;
		}
		
		switch (c.gameObject.tag) 
		{
			case "Monster": // Monsters bump to each other
				AIGP.RandomTarget();	
				break;
				
			case "Arrow": 			
				// only enough magnitude arrows affect monster
				if (c.gameObject.rigidbody.velocity.magnitude < 4f) {
					return;
				}
				
				// disable Arrow too & so it doesnt cause two monsters to be created
				// since both collide at same frame - because arrow speed is so high
				c.gameObject.collider.enabled = false;
				
				// Offspring are pushed along the hero's facing. With no hero found the impulse is
				// zero and they spawn at rest.
				Vector3 impulse = Player ? Player.transform.forward : Vector3.zero;
			
				if (offspring) {
					for (var i =0; i < offspringQuantity; i++) {
						GameObject babyMonster  = (GameObject) Instantiate(offspring);
						// All offspring spawn at the same point and get the same impulse.
						babyMonster.transform.position = gameObject.transform.position + new Vector3(0, 0.25f, 0);
						babyMonster.transform.rotation = gameObject.transform.rotation;	
						babyMonster.rigidbody.AddForce(impulse * spawnImpulse, ForceMode.Impulse);
					}
				}
				
				GameObject effect  = (GameObject) Instantiate(splitEffect);
				effect.transform.position = gameObject.transform.position + new Vector3(0, 1.0f, 0);
				effect.transform.rotation = gameObject.transform.rotation;
				
				// Destroy only takes effect at the end of the frame, so the monster is deactivated
				// first and is already inactive when victory is checked.
				gameObject.SetActive(false);
				Destroy(gameObject);	
				GameManager.VerifyVictoryConditions();
					
				break;
		}		
	}
}
