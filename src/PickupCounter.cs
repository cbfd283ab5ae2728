/*
 * Counts collected coins and secrets for the current scene and shows each as collected/total in UI
 * text under Canvas. In PlayerPrefs, keyed by scene name, it stores the scene totals at start and
 * the collected counts when SaveCounters is called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PickupCounter : MonoBehaviour
{
    [HideInInspector]
    public int coinCounter = 0;
    [HideInInspector]
    public int secretCounter = 0;
    private int coinTotal;
    private int secretTotal;
    private Text coinCounterText;
    private Text secretCounterText;

    // Start is called before the first frame update
    void Start()
    {
        coinCounter = 0;
        // Totals are the number of active Coin- and Secret-tagged objects at the moment Start
        // runs, so pickups activated later are not included.
        coinTotal = GameObject.FindGameObjectsWithTag("Coin").Length;

        secretCounter = 0;
        secretTotal = GameObject.FindGameObjectsWithTag("Secret").Length;
        
        GameObject canvasGameObject = GameObject.Find("Canvas");
        // The null-conditional only guards GetComponent, and a missing child leaves the text field
        // null.
        coinCounterText = (canvasGameObject.transform.Find("Counters/Coin/CoinCounter"))?.GetComponent<Text>();
        secretCounterText = (canvasGameObject.transform.Find("Counters/Secret/SecretCounter"))?.GetComponent<Text>();

        UpdateCoinCounter();
        UpdateSecretCounter();

        // Store the total number of secrets and coins in this scene
        PlayerPrefs.SetInt("SecretCounterTotal" + SceneManager.GetActiveScene().name, secretTotal);
        // Each key is the prefix plus the scene name; for example, a scene named Level1 stores its
        // total under CoinCounterTotalLevel1.
        PlayerPrefs.SetInt("CoinCounterTotal" + SceneManager.GetActiveScene().name, coinTotal);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /*
     * Save the current number of secrets and coins collected in this scene
     */
    public void SaveCounters() {
        // Collected counts reach PlayerPrefs only when this is called and otherwise live only in
        // these fields.
        PlayerPrefs.SetInt("SecretCounter" + SceneManager.GetActiveScene().name, secretCounter);
        PlayerPrefs.SetInt("CoinCounter" + SceneManager.GetActiveScene().name, coinCounter);
    }

    public void PickUpCoin()
    {
        coinCounter++;
        UpdateCoinCounter();
    }

    public void PickUpSecret()
    {
        secretCounter++;
        UpdateSecretCounter();
    }

    private void UpdateCoinCounter()
    {
        // For example, 3 of 10 coins displays as 3/10.
        coinCounterText.text = $"{coinCounter}/{coinTotal}";
    }

    private void UpdateSecretCounter()
    {
        secretCounterText.text = $"{secretCounter}/{secretTotal}";
    }
}
