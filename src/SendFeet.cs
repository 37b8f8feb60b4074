/*
 * Copies whether this trigger overlaps any collider into the nearest PlayerController's feetCol,
 * which crush checks combine with headCol.
 */
using UnityEngine;

public class SendFeet : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        GetComponentInParent<PlayerController>().feetCol = true;
    }
    void OnTriggerStay2D(Collider2D other)
    {
        GetComponentInParent<PlayerController>().feetCol = true;
    }
    void OnTriggerExit2D(Collider2D other)
    {
        GetComponentInParent<PlayerController>().feetCol = false;
    }
}
