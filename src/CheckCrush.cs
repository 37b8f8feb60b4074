/*
 * Ends the game when the player is crushed: a falling item sets check, and the next physics step
 * tests both player triggers.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckCrush : MonoBehaviour {

	public PlayerController player;
	public bool check;

	// Use this for initialization
	void Start () {
		check = false;
		player = GetComponent<PlayerController>();
	}
	
	void FixedUpdate () {
		if (check) {
			// Cleared before testing, so each request is checked once.
			check = false;
			if (player.feetCol && player.headCol) {
				player.shouldDestroy = true;
			}
		}
	}
}
