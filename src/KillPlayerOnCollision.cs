/*
 * Kills a player who collides with this object and shakes the camera by amountOfTrauma. Collisions
 * with an already dead player are ignored.
 */
using UnityEngine;

public class KillPlayerOnCollision : MonoBehaviour
{
    [Range(0f, 1f)]
    public float amountOfTrauma = 0.2f;

    void Start()
    {
        
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject collidingObject = collision.gameObject;

        if (collidingObject.CompareTag("Player"))
        {
            PlayerMovement player = collidingObject.GetComponent<PlayerMovement>();

            if (!player.IsDead())
            {
                KillPlayer(player);
            }
            
        }
    }

    // Updates the camera's trauma level and kills the player
    void KillPlayer(PlayerMovement player)
    {
        // Expects a CameraController on the main camera.
        Camera.main.GetComponent<CameraController>().AddTrauma(amountOfTrauma);
        player.Die();
    }
}
