/*
 * Counts elapsed time every frame unless shouldHalt is set and shows it on the Text of the same
 * object. SaveTimer stores the current value in PlayerPrefs under a key built from the active
 * scene's name, in the same format the display uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelTimerCounter : MonoBehaviour
{
    private Text timerText;
    private float timer;

    [HideInInspector]
    public bool shouldHalt;

    void Start()
    {
        timerText = GetComponent<Text>();
    }

    void Update()
    {
        if (shouldHalt)
        {
            return;
        }

        UpdateTimer();
    }

    private void UpdateTimer()
    {
        timer += Time.deltaTime;

        timerText.text = FormatTime(timer);
    }

    public void SaveTimer()
    {
        PlayerPrefs.SetString("TimeCounter" + SceneManager.GetActiveScene().name, FormatTime(timer));
    }

    private string FormatTime(float time)
    {
        // The value is split into whole minutes, leftover seconds and hundredths. For example,
        // 75.678 gives 1 minute and 15 seconds, and a fraction of about 678 ms becomes 67, so the
        // result is "01:15:67".
        int intTime = (int)time;
        int minutes = intTime / 60;
        int seconds = intTime - (60 * minutes);
        int milliseconds = (int)(1000 * (time - (minutes * 60) - seconds));

        string strMilliseconds = (milliseconds / 10).ToString("00");

        return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, strMilliseconds);
    }
}
