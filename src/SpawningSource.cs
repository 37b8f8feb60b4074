using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Follows 6 units above the player and spawns a random prefab every dropRate seconds, lowering
/// dropRate over time.
/// </summary>
public class SpawningSource : MonoBehaviour {

    PlayerController player;
	
	// How often to drop
	public float dropRate ;

	//Internal count
	private float timeTilDrop;

	//how often to increase the difficulty
	public float deltaTimer;

	//Internal count
	private float timeTilDelta;

	//all the things that can be dropped.
	public static GameObject[] myObjects;

	// Use this for initialization
	void Start () {
        player = gameObject.GetComponentInParent<PlayerController>();

        timeTilDrop = dropRate;

		//initialize the array with all the drop types
		myObjects = Resources.LoadAll<GameObject> ("Prefabs");
	}

	// Update is called once per frame
	void Update () {
        // This runs before the spawn, so a new block always appears relative to the player's
        // current position.
        transform.position = player.transform.position + new Vector3(0.0f, 6.0f, 0.0f);

        //decrement the drop timer
        timeTilDrop-=Time.deltaTime;

		timeTilDelta -= Time.deltaTime;

		//Spawn a block when the timer reaches zero, and reset the timer
		if (timeTilDrop <= 0.0f){
			timeTilDrop = dropRate;
			spawnBlock();
		}
//Increment the level, speed things up, and reset the timer.
		if (timeTilDelta <= 0.0f){
			// dropRate drops 0.3 per level and stops once it falls below 1.4, e.g. 2.0 goes to 1.7
			// and then to 1.4.
			if (dropRate >= 1.4f){
				dropRate-=.3f;
				timeTilDelta = deltaTimer;
			}
			else{
				timeTilDelta = deltaTimer;
			}

		}

		//Count down the difficulty timer faster while the interval is large enough
		if (deltaTimer >= 0.5f){
			// While deltaTimer is at least 0.5 this is a second decrement, so levels arrive twice
			// as fast.
			timeTilDelta -=Time.deltaTime;}

	}

	//Spawns a block using resource / instantiate and sets the position.
	void spawnBlock(){

		//Get any block type
		int rand = Random.Range(0, 3);

		//Generate a spot to drop it (hard coded probably shouldn't be)
		Vector3 dropSpot = transform.position + new Vector3(
			Random.Range(-.3f,.3f),0.0f,0.0f);

        // Keeps the drop point between -2 and 2 on x.
        if (dropSpot.x <= -2f)
        {
            dropSpot.x = -2f;

        } else if (dropSpot.x > 2f)
        {
            dropSpot.x = 2f;

        }

        // The index ranges from 0 to 2, so at least three prefabs must load from
        // Resources/Prefabs.
        GameObject instance = Instantiate(myObjects[rand]);

		instance.transform.position = dropSpot;
	}
}
