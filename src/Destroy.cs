using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Hides the door while the player touches it and shows it again timeDelay seconds after contact
/// ends.
/// </summary>
public class Destroy : MonoBehaviour
{
    public GameObject Door;
    public float timeDelay = 10f;


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.CompareTag("Player")) 
        {   
                // A timer from an earlier contact must not show the door while it is touched.
                StopCoroutine("DoorTimer");
                Door.SetActive(false);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        // Runs on any exit; the player touching the switch again cancels the timers.
        StartCoroutine("DoorTimer");
    }

    IEnumerator DoorTimer()
    {
        yield return new WaitForSeconds(timeDelay);
        Door.SetActive(true);
    }
}
