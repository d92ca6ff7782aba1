/*
 * Keeps a shared play flag, raised on Start and dropped by GameOver; once no live Monster is left,
 * play ends and the Player object's HeroControl gets Win.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	
	public static bool IsPlaying;
	
	void Start() {
		IsPlaying = true;
	}
	
	public static void GameOver() {
		IsPlaying = false;
	}
	
	public static void VerifyVictoryConditions() {
		if (GameObject.FindWithTag("Monster") == null) {
			GameOver();
			GameObject.FindWithTag("Player").GetComponent<HeroControl>().Win();
		}
	}
}
