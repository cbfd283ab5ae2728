/*
 * Switches the player to formToSwitchTo once on entering this trigger, and any exit rearms it.
 */
using UnityEngine;

public class CycleFormsTrigger : MonoBehaviour
{
    public PlayerController.Form formToSwitchTo = PlayerController.Form.Bounceman;
    private bool hasSwitchedForms;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject collidingObject = collision.gameObject;
        
        if (collidingObject.CompareTag("Player") && !hasSwitchedForms)
        {
            collidingObject.GetComponentInParent<PlayerController>().ChangeForm(formToSwitchTo);
            hasSwitchedForms = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Clears on any collider's exit, not only the player's.
        hasSwitchedForms = false;
    }
}
