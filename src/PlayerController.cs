using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles movement, jumping, score, and the game-over state once the player is crushed between
/// blocks.
/// </summary>
public class PlayerController : MonoBehaviour {

    public float maxSpeed;
    public float speed;
    public float jumpSpeed;
    private int points;
    private int time;

    public Text scoreText;
    public Image screenFader;
    public Text gameOver;

    public bool grounded;
    public bool feetCol;
    public bool headCol;

    public bool shouldDestroy;

    // A press of the up arrow, kept from Update until the next physics step.
    private bool jumpPressed;

    Rigidbody2D rb2d;

    // Use this for initialization
    void Start () {
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        points = 0;
        scoreText.text = "Score: " + points.ToString();
        shouldDestroy = false;
    }

    void FixedUpdate()
    {
 
        // GetKeyDown is read in Update, which runs every frame, so no press is missed when no
        // physics step runs on that frame.
        bool jump = jumpPressed;
        jumpPressed = false;
        float moveX = Input.GetAxis("Horizontal");

        // Jump if the up arrow is pressed while grounded
        if (jump && grounded == true)
        {
            rb2d.AddForce(Vector2.up * jumpSpeed);
        }

        // Move horizontally, limited to the max speed
        if (moveX != 0)
        {
            rb2d.AddForce(new Vector2(moveX * speed, 0));

            // Speed is clamped only while input is held; with no input the body keeps whatever
            // velocity it has.
            if (rb2d.velocity.x > maxSpeed)
            {
                rb2d.velocity = new Vector2(maxSpeed, rb2d.velocity.y);
            }

            if (rb2d.velocity.x < -maxSpeed)
            {
                rb2d.velocity = new Vector2(-maxSpeed, rb2d.velocity.y);
            }
        }

        if (feetCol && headCol)
        {
            shouldDestroy = true;
        }
    }

    void Update()
    {
        jumpPressed |= Input.GetKeyDown(KeyCode.UpArrow);
        if (!shouldDestroy) {
            // The cast applies before the division, so the score rises by one every 5 seconds of
            // game time, e.g. 12.7s gives 2.
            points = (int)Time.time / 5;
            scoreText.text = "Score: " + points.ToString();
        }
        else
        {
            // Once shouldDestroy is set the score freezes and the fade runs again every frame.
            screenFader.CrossFadeAlpha(1f, 0.1f, true);
            gameOver.GetComponent<CanvasRenderer>().SetColor(new Color(100 / 255f, 149 / 255f, 237 / 255f, 1f));
        }
    }
}
