/*
 * Loads the scene named "SpecialThanks" when Special is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpecialThanks : MonoBehaviour
{
    public void Special()
    {
        SceneManager.LoadScene("SpecialThanks");
    }
}
