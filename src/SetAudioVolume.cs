/*
 * Drives three mixer volumes (master, effects and music) from sliders and mute buttons, and saves
 * each value in PlayerPrefs. Slider values become decibels as log10(value) * 40, with 0.001
 * serving as the muted level. Muting stores the current value in a prev field and writes 0.001,
 * and unmuting restores the prev value. setWithButton tells the next Set call not to overwrite the
 * stored prev value.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SetAudioVolume : MonoBehaviour
{
    public AudioMixer mixer;

    public Slider volumeSlider, effectsSlider, musicSlider;
    public Sprite selectedVolumeSprite, selectedEffectsSprite, selectedMusicSprite;
    public Sprite originalVolumeSprite, originalEffectsSprite, originalMusicSprite;

    private GameObject volumeButton, effectsButton, musicButton;

    /// <summary>
    /// Last unmuted value per channel, restored on unmute.
    /// </summary>
    private float prevVolume = 0.001f, prevEffects = 0.001f, prevMusic = 0.001f;
    private bool selectedVolume, selectedEffects, selectedMusic;
    private bool setWithButton;

    // Start is called before the first frame update
    void Start()
    {
        // Defaults to 1 (0 dB) when nothing is saved.
        volumeSlider.value = PlayerPrefs.GetFloat("MasterVolume", 1f);
        effectsSlider.value = PlayerPrefs.GetFloat("EffectsVolume", 1f);
        musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 1f);

        // Pushes the loaded values to the mixer and records them as prev values, since
        // setWithButton is false at this point.
        SetMasterVolume(volumeSlider.value);
        SetEffectsVolume(effectsSlider.value);
        SetMusicVolume(musicSlider.value);

        volumeButton = transform.Find("VolumeSlider/Button").gameObject;
        effectsButton = transform.Find("EffectsSlider/Button").gameObject;
        musicButton = transform.Find("MusicSlider/Button").gameObject;

        // Replaces any Inspector-assigned originals with the buttons' current images, which are
        // used to restore each button's look on unmute.
        originalVolumeSprite = volumeButton.GetComponent<Image>().sprite;
        originalEffectsSprite = effectsButton.GetComponent<Image>().sprite;
        originalMusicSprite = musicButton.GetComponent<Image>().sprite;
    }

    public void SetMasterVolume(float sliderValue)
    {
        // For example, 1 gives 0 dB, 0.1 gives -40 dB and 0.001 gives -120 dB, while a value of 0
        // gives negative infinity.
        mixer.SetFloat("MasterVolume", Mathf.Log10(sliderValue) * 40);
        PlayerPrefs.SetFloat("MasterVolume", sliderValue);

        // A mute click sets setWithButton just before changing the slider, so if the slider calls
        // this method, prevVolume keeps its pre-mute value instead of becoming 0.001.
        if (!setWithButton)
        {
            prevVolume = PlayerPrefs.GetFloat("MasterVolume", 1f);
        }

        // Cleared on every call, so only the one call right after a mute click is skipped.
        setWithButton = false;
    }

    /// <summary>
    /// Same steps as SetMasterVolume, applied to the effects channel.
    /// </summary>
    public void SetEffectsVolume(float sliderValue)
    {
        mixer.SetFloat("EffectsVolume", Mathf.Log10(sliderValue) * 40);
        PlayerPrefs.SetFloat("EffectsVolume", sliderValue);

        if (!setWithButton)
        {
            prevEffects = PlayerPrefs.GetFloat("EffectsVolume", 1f);
        }

        setWithButton = false;

    }

    /// <summary>
    /// Same steps as SetMasterVolume, applied to the music channel.
    /// </summary>
    public void SetMusicVolume(float sliderValue)
    {
        mixer.SetFloat("MusicVolume", Mathf.Log10(sliderValue) * 40);
        PlayerPrefs.SetFloat("MusicVolume", sliderValue);

        if (!setWithButton)
        {
            prevMusic = PlayerPrefs.GetFloat("MusicVolume", 1f);
        }

        setWithButton = false;
    }

    /// <summary>
    /// Each click flips between muted and unmuted.
    /// </summary>
    public void OnVolumeButtonClick()
    {
        selectedVolume = !selectedVolume;
        if (selectedVolume)
        {
            volumeButton.GetComponent<Image>().sprite = selectedVolumeSprite;
            // Mutes at 0.001 (-120 dB) rather than 0, which keeps log10 finite.
            mixer.SetFloat("MasterVolume", Mathf.Log10(0.001f) * 40);
            // Read before the stored value is overwritten, so unmuting can restore it.
            prevVolume = PlayerPrefs.GetFloat("MasterVolume", 1f);
            PlayerPrefs.SetFloat("MasterVolume", 0.001f);
            // A single flag is shared by all three channels and is cleared by whichever Set method
            // runs next.
            setWithButton = true;
        } else {
            volumeButton.GetComponent<Image>().sprite = originalVolumeSprite;
            // Restores the saved value to both the mixer and PlayerPrefs; setWithButton stays
            // false here, so a following Set call records the same value as prev again.
            mixer.SetFloat("MasterVolume", Mathf.Log10(prevVolume) * 40);
            PlayerPrefs.SetFloat("MasterVolume", prevVolume);
        }

        // Syncs the slider to the stored value, which is 0.001 when muted and the restored value
        // otherwise.
        volumeSlider.value = PlayerPrefs.GetFloat("MasterVolume", 1f);
    }

    /// <summary>
    /// Same mute toggle as OnVolumeButtonClick, applied to the effects channel.
    /// </summary>
    public void OnEffectsButtonClick()
    {
        selectedEffects = !selectedEffects;
        if (selectedEffects)
        {
            effectsButton.GetComponent<Image>().sprite = selectedEffectsSprite;
            mixer.SetFloat("EffectsVolume", Mathf.Log10(0.001f) * 40);
            prevEffects = PlayerPrefs.GetFloat("EffectsVolume", 1f);
            PlayerPrefs.SetFloat("EffectsVolume", 0.001f);
            setWithButton = true;
        } else {
            effectsButton.GetComponent<Image>().sprite = originalEffectsSprite;
            mixer.SetFloat("EffectsVolume", Mathf.Log10(prevEffects) * 40);
            PlayerPrefs.SetFloat("EffectsVolume", prevEffects);
        }

        effectsSlider.value = PlayerPrefs.GetFloat("EffectsVolume", 1f);
    }

    /// <summary>
    /// Same mute toggle as OnVolumeButtonClick, applied to the music channel.
    /// </summary>
    public void OnMusicButtonClick()
    {
        selectedMusic = !selectedMusic;
        if (selectedMusic)
        {
            musicButton.GetComponent<Image>().sprite = selectedMusicSprite;
            mixer.SetFloat("MusicVolume", Mathf.Log10(0.001f) * 40);
            prevMusic = PlayerPrefs.GetFloat("MusicVolume", 1f);
            PlayerPrefs.SetFloat("MusicVolume", 0.001f);
            setWithButton = true;
        } else {
            musicButton.GetComponent<Image>().sprite = originalMusicSprite;
            mixer.SetFloat("MusicVolume", Mathf.Log10(prevMusic) * 40);
            PlayerPrefs.SetFloat("MusicVolume", prevMusic);
        }

        musicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 1f);
    }
}
