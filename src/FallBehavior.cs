using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pushes a block down with a small force each physics step and zeroes its velocity while touching
/// a block or the floor.
/// </summary>
public class FallBehavior : MonoBehaviour {


	public float speed ;
	
	public int curCount;
	
	private int timeMax;
	
	private Rigidbody2D rb2d;
	


	
	// Use this for initialization
	void Start () {
		
		
		//Set the rigidbody and the fall speed
		rb2d = GetComponent<Rigidbody2D> ();
		
		speed = .2f;

	}
	
	void FixedUpdate () {
		
		//Fall
		// The force is added every step, so the fall speeds up until contact zeroes the velocity.
		rb2d.AddForce(Vector2.down * speed);
		
		
		
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		// Zeroing velocity on every enter and stay keeps a stacked block from sliding off the one
		// below it.
		if (other.gameObject.CompareTag("Block")){
			
			
			//Stop the item from falling off the platform
			//(Works as long as falling too fast isn't an issue.
			
			rb2d.velocity =Vector2.zero;
		}
		
		//The item has fallen onto the floor, stop it
		if (other.gameObject.CompareTag("Floor")){
			
			
			rb2d.velocity =Vector2.zero;
		}
		
		//If we collide with the player
		if (other.gameObject.CompareTag("Player")){
			
			// The lookup result is not used here, so touching the player does nothing to the crush
			// check.
			CheckCrush check = other.GetComponent<CheckCrush>();
			
		}
	}
	
	void OnTriggerStay2D(Collider2D other) {
		if (other.gameObject.CompareTag("Block")){
			
			
			//Stop the item from falling off the platform
			//(Works as long as falling too fast isn't an issue.
			
			rb2d.velocity =Vector2.zero;
		}
		
		//The item has fallen onto the floor, stop it
		if (other.gameObject.CompareTag("Floor")){
			
			
			rb2d.velocity =Vector2.zero;
		}
	}
}
