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
                Door.SetActive(false);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        // Runs on any exit; each exit starts a further timer, and timers are never cancelled.
        StartCoroutine("DoorTimer");
    }

    IEnumerator DoorTimer()
    {
        yield return new WaitForSeconds(timeDelay);
        Door.SetActive(true);
    }
}
