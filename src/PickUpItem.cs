/*
 * On player contact, counts the pickup as a coin if it is tagged Coin, then spawns a sound object
 * that is removed after waitToDestroyTime seconds, and finally destroys itself.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
public class PickUpItem : MonoBehaviour
{
    public float waitToDestroyTime = 1f;
    public GameObject coinSoundPrefab;
    private PickupCounter pickUpCounter;
    // Start is called before the first frame update
    void Start()
    {
        GameObject canvasGameObject = GameObject.Find("Canvas");
        pickUpCounter = canvasGameObject.GetComponentInChildren<PickupCounter>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player")) {
            if (gameObject.CompareTag("Coin"))
            {
                pickUpCounter.PickUpCoin();
            }
            // The spawned instance is a separate object, so it outlives this pickup's destruction
            // on the next line by waitToDestroyTime seconds.
            Destroy(Instantiate(coinSoundPrefab, transform.position, transform.rotation), waitToDestroyTime);
            Destroy(gameObject);
        }
    }
}
