using UnityEngine;

/*
 * Play a sound depending on the strength of a collision, such as
 * walking into a wall, or landing hard on the ground.
 */
public class ChockSound : MonoBehaviour {
		
	void OnCollisionEnter(Collision c) {
		// the absolute speed of the collision
		var force =  c.relativeVelocity.magnitude;
		
		// only play sound if collision is important
		if (force > 2.0f || (c.gameObject.tag == "Player" && force > 0.5f) ) {
			audio.pitch = Random.Range(0.75f, 1.25f);
			// Louder for harder hits: force 5 gives 0.5, force 1 is raised to 0.25, force 15 is
			// capped at 1.0.
			audio.volume = Mathf.Clamp(force / 10, 0.25f, 1.0f);
			audio.Play(); 
		}
	}
}
