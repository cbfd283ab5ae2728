/*
 * Sets the saved last-played scene back to "Level 1", then loads the main menu scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class VictoryMenu : MonoBehaviour
{
    public void OnBackToMenuClicked()
    {
        PlayerPrefs.SetString("LastPlayedScene", "Level 1");
        SceneManager.LoadScene("MainMenuScene");

    }
}
