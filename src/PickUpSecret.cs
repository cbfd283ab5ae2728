/*
 * On player contact, pauses the game by setting timeScale to 0, opens the story panel under Canvas
 * showing secretText, and counts the secret. It then plays an optional sound, disables player
 * movement, zeroes the player's velocity and removes the pickup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PickUpSecret : MonoBehaviour
{
    public float waitToDestroySoundTime = 1f;

    [TextArea]
    public string secretText;
    public GameObject soundPrefab;

    private GameObject secretStoryPanel;
    private GameObject secretStoryText;
    private PlayerController playerController;
    private PickupCounter pickUpCounter;

    void Start()
    {
        GameObject canvasGameObject = GameObject.Find("Canvas");
        pickUpCounter = canvasGameObject.GetComponentInChildren<PickupCounter>();

        secretStoryPanel = canvasGameObject.transform.Find("StorySecretsPanel").gameObject;
        // These paths are relative to the Canvas hierarchy, so a renamed child makes Find return
        // null and the .gameObject access throw.
        secretStoryText = secretStoryPanel.transform.Find("Scroll View/Viewport/Content/StorySecretsText").gameObject;
        // Looked up by tag at start, and the null-conditional leaves playerController null when no
        // Player-tagged object exists.
        playerController = GameObject.FindGameObjectWithTag("Player")?.GetComponent<PlayerController>();
    }

    /** 
     * Player picks up the secret pickup. Pause game, display text box, 
     * increment pickup counter.
     */
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player")) {
            Time.timeScale = 0f;
            secretStoryPanel.SetActive(true);
            pickUpCounter.PickUpSecret();
            // Unity defers Destroy to the end of the frame, so the following lines still run and
            // transform is still readable.
            Destroy(gameObject);
            if (soundPrefab)
            {
                Destroy(Instantiate(soundPrefab, transform.position, transform.rotation), waitToDestroySoundTime);
            }
            secretStoryText.GetComponent<Text>().text = secretText;
            PlayerMovement player = playerController?.GetPlayerMovement();
            // isMovementEnabled is static, so this flag is shared by every PlayerMovement
            // instance.
            PlayerMovement.isMovementEnabled = false;
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero; // Halt movement
        }
    }
}
