using UnityEngine;

/*
 * A pooled arrow: armed when shot, and back in the pool after lifeTime.
 */
public class ArrowControl : MonoBehaviour {
	
	public float lifeTime = 2.0f;
	private float shotTime;
	
	void OnEnable() {
		// MonsterControl disables the collider of an arrow that split a monster.
		collider.enabled = true;
		shotTime = Time.time;
	}
	
	void Update() {
		if (Time.time - shotTime > lifeTime) {
			gameObject.SetActive(false);
		}
	}
}
