/*
 * Moves an object tagged Player to teleportTo's position when it enters or leaves this trigger,
 * depending on the chosen TriggerType.
 */
using UnityEngine;

public class TeleportTrigger : MonoBehaviour
{

    [SerializeField]
    [Tooltip("The Transform to teleport to")]
    private Transform teleportTo;

    public enum TriggerType { Enter, Exit };

    [SerializeField]
    [Tooltip("Trigger Event to Teleport")]
    private TriggerType type;

    void OnTriggerEnter2D(Collider2D other)
    {
        // An Exit-type trigger ignores entries, and OnTriggerExit2D handles it instead.
        if (type != TriggerType.Enter)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            // Only the transform of the object carrying the collider is moved.
            other.transform.position = teleportTo.position;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // The Exit type teleports the player as it leaves the trigger.
        if (type == TriggerType.Exit && other.gameObject.CompareTag("Player"))
            other.transform.position = teleportTo.position;
    }
}
