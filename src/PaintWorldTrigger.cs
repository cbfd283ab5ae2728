using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Ends the level on the player's first entry: the timer halts and is saved with the counters, the
/// camera zooms out to the level bounds, and the end-of-level panel shows once the zoom is done.
/// InputManager.OnCloseEndOfLevelPanel then calls LoadNextScene.
/// </summary>
public class PaintWorldTrigger : MonoBehaviour
{
    public string levelNameToLoad = "";

    private bool hasEndedLevel;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !hasEndedLevel)
        {
            hasEndedLevel = true;

            // Halt the player where the level ends
            PlayerMovement.isMovementEnabled = false;
            collision.attachedRigidbody.velocity = Vector2.zero;

            StartCoroutine(EndLevel());
        }
    }

    IEnumerator EndLevel()
    {
        GameObject canvasGameObject = GameObject.Find("Canvas");

        LevelTimerCounter levelTimer = canvasGameObject.GetComponentInChildren<LevelTimerCounter>();
        levelTimer.shouldHalt = true;
        levelTimer.SaveTimer();
        canvasGameObject.GetComponentInChildren<PickupCounter>().SaveCounters();

        CameraController cameraController = Camera.main.GetComponent<CameraController>();
        cameraController.ZoomOutCameraToWorldBounds();

        // The panel waits for the whole level to be in view.
        while (!cameraController.IsDoneZooming())
        {
            yield return null;
        }

        canvasGameObject.transform.Find("EndOfLevelPanel").gameObject.SetActive(true);
    }

    public void LoadNextScene()
    {
        PlayerMovement.isMovementEnabled = true;
        // Progress is stored so the menu can continue from the next level.
        PlayerPrefs.SetString("LastPlayedScene", levelNameToLoad);
        SceneManager.LoadScene(levelNameToLoad);
    }
}
