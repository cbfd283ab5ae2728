/*
 * Checks the interface around play through the host: the level timer, camera, pause and audio
 * menus, debug time keys, end of level, scene loading, background music, story slides and replies
 * to bad commands. Buttons are pressed by calling input handler methods with "call" and sliders
 * are moved with "slide". The asserts then match the timeScale, panels and scene fields of the
 * returned status string. PlayerPrefs is empty when each test starts, so every stored value
 * checked here was written during that test.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Hovered and muted buttons are told apart by the name of their Image sprite.
    /// </summary>
    static string SpriteName(string path)
    {
        return Find(path).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void LevelTimerRunsUntilHaltedAndSavesPerScene()
    {
        Load();
        Text timerText = Find("Canvas/Timer").GetComponent<Text>();
        // 60 frames of play show one second on the timer, so its text starts with 00:01.
        Run("wait 60");
        Assert.StartsWith("00:01:", timerText.text);
        Find("Canvas/Timer").GetComponent<LevelTimerCounter>().shouldHalt = true;
        string halted = timerText.text;
        Run("wait 60");
        Assert.Equal(halted, timerText.text);
        // SaveTimer stores the frozen text under TimeCounter followed by the scene name.
        Find("Canvas/Timer").GetComponent<LevelTimerCounter>().SaveTimer();
        Assert.Equal(halted, PlayerPrefs.GetString("TimeCounterLevel 1"));
    }

    [Fact]
    public void CameraFollowsInsideTheBoundsAndShakes()
    {
        Load();
        Transform camera = Camera.main.transform;
        // After 120 frames walking right, the camera has followed to somewhere between x 2 and the
        // player.
        Run("RightArrow 120");
        Assert.InRange(camera.position.x, 2f, Movement.transform.position.x);
        Run("move InkMan -9 0.5", "wait 120");
        // Near the left edge the camera stops at -10 plus half the view width, 5 × 16/9 ≈ 8.89,
        // which gives about -1.11.
        Assert.Equal(-10f + 5f * 16f / 9f, camera.position.x, 2);
        Assert.Equal(0f, camera.rotation.eulerAngles.z);
        // Period starts a shake, seen two frames later as a non-zero roll.
        Run("Period", "wait 2");
        Assert.NotEqual(0f, camera.rotation.eulerAngles.z);
    }

    [Fact]
    public void PauseMenuStopsTimeResumesResetsAndQuits()
    {
        Load();
        // Escape stops time at once, and the pause panel shows on the next frame. The trailing
        // space keeps this from matching longer values such as 0.5.
        Assert.Contains("timeScale=0 ", Run("Escape"));
        Assert.Contains("panels=PausePanel", Run("wait 1"));
        // Hovering swaps a button's sprite to its Selected version, and leaving swaps it back.
        Run("call InputManager.OnEnterResumeButton");
        Assert.Equal("SelectedResume", SpriteName("Canvas/PausePanel/ResumeButton"));
        Run("call InputManager.OnExitResumeButton", "call InputManager.OnEnterQuitButton");
        Assert.Equal("ResumeButton", SpriteName("Canvas/PausePanel/ResumeButton"));
        Assert.Equal("SelectedQuit", SpriteName("Canvas/PausePanel/QuitToMenuButton"));
        Assert.Contains("timeScale=1 ", Run("call InputManager.OnResume"));
        Assert.Contains("panels=none", Run("wait 1"));

        GameObject player = Find("Player");
        // Resetting replaces the Player object and puts InkMan back at x 0, y 0.5.
        Run("RightArrow 30", "Escape", "call InputManager.OnResetLevel", "wait 2");
        Assert.NotSame(player, Find("Player"));
        Assert.Equal(0.5f, Movement.transform.position.y, 2);
        Assert.Equal(0f, Movement.transform.position.x);
        Assert.Contains("scene=MainMenuScene t=", Run("Escape", "call InputManager.OnExit", "wait 1"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AudioSlidersStoreVolumeAndMuteRestoresIt()
    {
        Load();
        Run("call InputManager.OnGoToAudioPanel", "wait 1");
        AudioMixer mixer = Find("Canvas/AudioSettingsPanel").GetComponent<SetAudioVolume>().mixer;
        // PlayerPrefs.GetFloat returns 0 for a missing key, so reading 1 shows that full volume
        // was stored during loading or opening.
        Assert.Equal(1f, PlayerPrefs.GetFloat("MasterVolume"));
        Run("slide Canvas/AudioSettingsPanel/VolumeSlider 0.1");
        // Both readings fit 40·log10 of the slider value: 0.1 gives -40 dB, and 0.001 when muted
        // gives -120 dB.
        mixer.GetFloat("MasterVolume", out float decibels);
        Assert.Equal(-40f, decibels, 3);
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("MasterVolume"));

        // The first click mutes, setting the slider to 0.001 and the button to SelectedVolume. The
        // second click restores the stored 0.1.
        Run("call SetAudioVolume.OnVolumeButtonClick");
        mixer.GetFloat("MasterVolume", out decibels);
        Assert.Equal(-120f, decibels, 3);
        Assert.Equal(0.001f, Find("Canvas/AudioSettingsPanel/VolumeSlider").GetComponent<Slider>().value);
        Assert.Equal("SelectedVolume", SpriteName("Canvas/AudioSettingsPanel/VolumeSlider/Button"));
        Run("call SetAudioVolume.OnVolumeButtonClick");
        mixer.GetFloat("MasterVolume", out decibels);
        Assert.Equal(-40f, decibels, 3);
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("MasterVolume"));

        Assert.Contains("panels=none", Run("call InputManager.OnBackFromAudioPanel"));
        // After a reload the slider reads back the stored 0.1.
        Load();
        Run("call InputManager.OnGoToAudioPanel", "wait 1");
        Assert.Equal(0.1f, Find("Canvas/AudioSettingsPanel/VolumeSlider").GetComponent<Slider>().value);
    }

    [Fact]
    public void DebugKeysToggleSlowAndFastTime()
    {
        Load();
        // T and Y each toggle between 1 and their own speed, 0.5 and 1.5. The trailing space keeps
        // 1 from matching 1.5.
        Assert.Contains("timeScale=0.5 ", Run("T"));
        Assert.Contains("timeScale=1 ", Run("T"));
        Assert.Contains("timeScale=1.5 ", Run("Y"));
        Assert.Contains("timeScale=1 ", Run("Y"));
    }

    [Fact]
    public void EndOfLevelSavesZoomsOutThenShowsThePanelAndLoadsTheNextScene()
    {
        Load();
        // The coin at x 12 is collected first so the saved coin count is 1, and reaching x 70 ends
        // the level.
        Run("move InkMan 12 0.5", "wait 1", "move InkMan 70 0.5", "wait 1");
        Assert.NotEqual("", PlayerPrefs.GetString("TimeCounterLevel 1"));
        Assert.Equal(1, PlayerPrefs.GetInt("CoinCounterLevel 1"));
        Assert.False(PlayerMovement.isMovementEnabled);
        // The panel is still hidden after 100 frames and shown by 130. The camera is then zoomed
        // out to a view 90 units wide: size 90 / 2 / (16/9) ≈ 25.31.
        Assert.Contains("panels=none", Run("wait 100"));
        Assert.Contains("panels=EndOfLevelPanel", Run("wait 30"));
        Assert.Equal(90f / 2f / (16f / 9f), Camera.main.orthographicSize, 2);

        // Closing the panel loads Victory, records it as the last played scene and gives movement
        // back.
        Assert.Contains("scene=Victory ", Run("call InputManager.OnCloseEndOfLevelPanel", "wait 1"));
        Assert.Equal("Victory", PlayerPrefs.GetString("LastPlayedScene"));
        Assert.True(PlayerMovement.isMovementEnabled);
    }

    [Fact]
    public void NamedScenesLoadAndAnEmptyNameFails()
    {
        Load();
        Find("LoadLevelTrigger").GetComponent<LoadLevelTrigger>().levelNameToLoad = "";
        // Console.Error is captured to read the load failure, and it is put back before any assert
        // runs.
        TextWriter error = Console.Error;
        StringWriter written = new StringWriter();
        Console.SetError(written);
        Run("move InkMan 76 0.5", "wait 2");
        Console.SetError(error);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.Contains("cannot be loaded", written.ToString());

        Load();
        // With its name as set in the scene, the same trigger at x 76 loads SpecialThanks.
        Assert.Contains("scene=SpecialThanks ", Run("move InkMan 76 0.5", "wait 2"));
        Load("MainMenuScene");
        Assert.Contains("scene=SpecialThanks ", Run("call SpecialThanks.Special", "wait 1"));
        Load("Victory");
        Assert.Contains("scene=MainMenuScene ", Run("call VictoryMenu.OnBackToMenuClicked", "wait 1"));
        Assert.Equal("Level 1", PlayerPrefs.GetString("LastPlayedScene"));
    }

    [Fact]
    public void OneMusicObjectSurvivesSceneLoads()
    {
        Load("MainMenuScene");
        // The music object taken from the menu is kept through a level load and back, with no
        // second copy.
        GameObject music = BackgroundMusic.bgMusic.gameObject;
        Load();
        Load("MainMenuScene");
        Assert.Single(Engine.Objects, o => o.name == "BackgroundMusic");
        Assert.Same(music, Find("BackgroundMusic"));
    }

    [Fact]
    public void StoryShowsEachSlideForItsDelay()
    {
        Load("MainMenuScene");
        StoryPlayer story = Find("StoryPlayer").GetComponent<StoryPlayer>();
        // Slides change at 125 and 245 frames and the story ends by 365, so each slide lasts about
        // two seconds.
        Run("call StoryPlayer.StartPlayStory");
        Assert.False(story.finishedPlayingStory);
        Assert.Equal("Story1", SpriteName("StoryPanel"));
        Run("wait 125");
        Assert.Equal("Story2", SpriteName("StoryPanel"));
        Run("wait 120");
        Assert.Equal("Story3", SpriteName("StoryPanel"));
        Assert.False(story.finishedPlayingStory);
        Run("wait 120");
        Assert.True(story.finishedPlayingStory);
    }

    [Fact]
    public void UnreadableCommandsAreAnsweredNotRun()
    {
        Load();
        // Unknown verbs, unreadable numbers and unknown methods each get a reply that starts with
        // Cannot read and the quoted line.
        Assert.StartsWith("Cannot read 'jump'", Run("jump"));
        Assert.StartsWith("Cannot read 'wait x'", Run("wait x"));
        Assert.StartsWith("Cannot read 'call Nobody.Nothing'", Run("call Nobody.Nothing"));
    }
}
