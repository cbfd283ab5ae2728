/*
 * Toggles two groups of geyser traps each time an Enemy-tagged object enters the trigger. The
 * first press enables firstTraps and disables secondTraps, the second press does the reverse, and
 * the cycle repeats.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class GeyserButton : MonoBehaviour
{
    public List<GeyserTrap> firstTraps;
    public List<GeyserTrap> secondTraps;
    
    private int numTimesPressed;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject collidingObject = collision.gameObject;
        
        // Only enemies press the button, so the player entering does nothing.
        if (collidingObject.CompareTag("Enemy"))
        {
            if (numTimesPressed == 0)
            {
                foreach (GeyserTrap firstTrap in firstTraps)
                {
                    firstTrap.gameObject.SetActive(true);
                }

                foreach (GeyserTrap secondTrap in secondTraps)
                {
                    secondTrap.gameObject.SetActive(false);
                }
            }
            
            // numTimesPressed is only updated after both checks, so a single press runs only one
            // branch.
            if (numTimesPressed == 1)
            {
                foreach (GeyserTrap firstTrap in firstTraps)
                {
                    firstTrap.gameObject.SetActive(false);
                }

                foreach (GeyserTrap secondTrap in secondTraps)
                {
                    secondTrap.gameObject.SetActive(true);
                }
            }
            
            // Alternates between 0 and 1: press one shows firstTraps, press two shows secondTraps,
            // press three shows firstTraps again.
            numTimesPressed = (numTimesPressed + 1) % 2;
        }
    }
}
