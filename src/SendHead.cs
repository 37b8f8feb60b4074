/*
 * Copies whether this trigger overlaps any collider into the nearest PlayerController's headCol,
 * which crush checks combine with feetCol.
 */
using UnityEngine;

public class SendHead : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        GetComponentInParent<PlayerController>().headCol = true;
    }
    void OnTriggerStay2D(Collider2D other)
    {
        GetComponentInParent<PlayerController>().headCol = true;
    }
    void OnTriggerExit2D(Collider2D other)
    {
        GetComponentInParent<PlayerController>().headCol = false;
    }
}
