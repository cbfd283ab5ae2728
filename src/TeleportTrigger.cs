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
        // Exit is never handled here, so only Enter has any effect.
        if (type != TriggerType.Enter)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            // Moves the collider's own transform, which may be a child rather than the player
            // root.
            other.transform.position = teleportTo.position;
        }
    }
}
