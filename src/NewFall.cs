using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves a block by its transform rather than by physics, stacks it on blocks, and removes it
/// shortly after it reaches the floor.
/// </summary>
public class NewFall : MonoBehaviour {


	public float speed ;

	public int curCount;

	public float fadeTime;

	Transform tran;

    public bool grounded;

    public bool fade;
	
	// Use this for initialization
	void Start () {

		tran = GetComponent<Transform> ();

		

		speed = .2f;
        fade = false;
        fadeTime = 1f;

	}
	
	// Update is called once per frame
	void Update () {

        //If not grounded, fall
        if (!grounded)
        {
            // The fall is 0.01 units per frame, so its speed depends on frame rate.
            tran.position = new Vector2(
                tran.position.x, tran.position.y - .01f);
        }

        if(fade)
        {
            fadeTime -= Time.deltaTime; 
        }


        // Between 0 and -0.1 seconds the block is parked off screen so it stops touching anything,
        // then it is destroyed.
        if(fadeTime <= -.1f)
        {
            Destroy(gameObject);

        }

        else if (fadeTime <= 0.00f)
        {
            transform.position = new Vector3(200.0f, 200.0f, 0.0f);
        }



    }

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.CompareTag("Block")){


			//Stop the item from falling off the platform
			//(Works as long as falling too fast isn't an issue.

            grounded = true;
		}

		//The item has fallen onto the floor, stop it and let it fade out
		//so it can no longer affect the gameplay
		if (other.gameObject.CompareTag("Floor")){

            grounded = true;
            fade = true;
		}

		//If we collide with the player
		if (other.gameObject.CompareTag("Player")){

            CheckCrush check = other.GetComponent<CheckCrush>();
            // Arms the player's crush check for its next physics step; the player must carry a
            // CheckCrush or this throws.
            check.check = true;

		}
	}

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Block"))
        {


            //Stop the item from falling off the platform
            //(Works as long as falling too fast isn't an issue.

            grounded = true;

            //If the object is above the block, push it back up

            Vector3 thisPos = this.transform.position;

            // A block resting on another is lifted 0.01 per frame while overlapping, which cancels
            // the fall step and keeps it sitting on top.
            if (thisPos.y > other.transform.position.y)
            {
                tran.position = new Vector2(
                tran.position.x, tran.position.y + .01f);
            }
        }

        //The item is on the floor, keep it there
        if (other.gameObject.CompareTag("Floor"))
        {

            grounded = true;
        }
    }

    /// <summary>
    /// Losing block contact resumes the fall; the rigidbody turns kinematic so physics stops moving
    /// it.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Block"))
        {
            grounded = false;
            Rigidbody2D rb2d = GetComponent<Rigidbody2D>() ;
            rb2d.isKinematic = true;
        }

    }
}
