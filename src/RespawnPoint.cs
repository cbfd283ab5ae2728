/*
 * An object tagged Player entering this trigger makes its PlayerController store this transform
 * for respawning.
 */
using UnityEngine;

public class RespawnPoint : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject player = collision.gameObject;
        if (player.CompareTag("Player"))
        {
            player.GetComponentInParent<PlayerController>().SetRespawnPoint(transform);
        }
    }
}
