/*
 * Tracks whether the player stands on anything: this trigger sets the nearest PlayerController's
 * grounded flag while any collider overlaps it.
 */
using UnityEngine;

public class CheckGrounded : MonoBehaviour {
    private PlayerController player;

    void Start ()
    {
        player = gameObject.GetComponentInParent<PlayerController>();
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        player.grounded = true;
    }
    void OnTriggerStay2D(Collider2D col)
    {
        player.grounded = true;
    }
    void OnTriggerExit2D(Collider2D col)
    {
        // One exit clears it even if another overlap remains, until a stay event restores it.
        player.grounded = false;
    }
}
