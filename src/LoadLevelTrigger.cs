/*
 * Loads the scene named levelNameToLoad when a Player-tagged object enters the trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelTrigger : MonoBehaviour
{
    public string levelNameToLoad = "";
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player")) {
            SceneManager.LoadScene(levelNameToLoad);
        }
    }
}
