/*
 * Gives the player one upward impulse when they land on top of this object while their current
 * color matches this object's color. The boost rearms only after the player's collision with this
 * object ends.
 */
using UnityEngine;

// Allows a player to lightly jump off the object (like a spring)
public class BoostPlayerOnCollision : MonoBehaviour
{
    public float boostForce = 15f;
    public Color currentColor;
    
    private bool boostedPlayer;

    // Start is called before the first frame update
    void Start()
    {
        // Read once at start, so the color match below compares against this field, not the live
        // sprite color.
        currentColor = GetComponent<SpriteRenderer>().color;
        
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject collidingObject = collision.gameObject;
        ContactPoint2D[] contactPoints = collision.contacts;
        bool playerIsOnTop = false;
        
        if (collidingObject.CompareTag("Player"))
        {
            Color playerColor = collision.gameObject.GetComponentInParent<PlayerController>().GetCurrentColor();
            // A color mismatch means no boost at all, and it is checked before any contact is
            // examined.
            if (currentColor != playerColor) {
                return;
            }

            foreach (ContactPoint2D contactPoint in contactPoints)
            {
                // A contact normal with y at or below -0.8 counts as the player resting on top,
                // and one such contact is enough.
                if (contactPoint.normal.y <= -0.8)
                {
                    playerIsOnTop = true; // Player is on top of the object
                }
            }

            if (playerIsOnTop && !boostedPlayer)
            {
                collision.gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up * boostForce, ForceMode2D.Impulse);
                // Stays set until OnCollisionExit2D clears it, so staying in contact cannot stack
                // impulses.
                boostedPlayer = true;
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            boostedPlayer = false;
        }
    }
}
