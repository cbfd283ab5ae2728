/*
 * Routes keyboard keys and on-screen UI button callbacks to the player, the enemies and the pause,
 * audio, story and end-of-level panels. Start looks up the player, the Enemy-tagged objects and
 * named children of the Canvas once, so they must be in the scene when it runs, and it keeps each
 * pause button's starting sprite so it can be restored later. Update polls keys every frame, and
 * the public On methods are meant to be wired to UI events. Movement callbacks fetch
 * PlayerMovement again before use because a form change swaps which component is active. Pausing
 * and leaving the scene work through Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Highlight sprites put on the pause-menu buttons on pointer enter or selection; the originals
    /// captured in Start put the normal look back.
    /// </summary>
    public Sprite selectedResumeSprite, selectedAudioSprite, selectedQuitSprite, selectedResetSprite;
    /// <summary>
    /// Debug time scales applied by the T and Y keys; 1.0 is normal speed.
    /// </summary>
    public float slowTimeScale = 0.5f;
    public float fastTimeScale = 1.5f;

    private PlayerController playerController;
    private PlayerMovement playerMovement;
    /// <summary>
    /// Each debug key keeps its own flag, and its second press returns Time.timeScale to 1.0.
    /// </summary>
    private bool isSlowMode = false;
    private bool isFastMode = false;
    /// <summary>
    /// Filled once in Start, so enemies created later are not part of collider updates.
    /// </summary>
    private GameObject[] enemies;
    private GameObject pausePanel, audioSettingsPanel, cycleColorsButton, secretStoryPanel, endOfLevelPanel;
    private GameObject resumeButton, audioButton, resetButton, quitButton;
    private Sprite originalResumeSprite, originalAudioSprite, originalQuitSprite, originalResetSprite;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up by name, so the scene needs an object called Player with a PlayerController on
        // it.
        playerController = GameObject.Find("Player").GetComponent<PlayerController>();
        playerMovement = playerController.GetPlayerMovement();

        GameObject mobileInputCanvas = GameObject.Find("Canvas");
        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        pausePanel = mobileInputCanvas.transform.Find("PausePanel").gameObject;
        audioSettingsPanel = mobileInputCanvas.transform.Find("AudioSettingsPanel").gameObject;
        cycleColorsButton = mobileInputCanvas.transform.Find("CycleColorsButton").gameObject;
        secretStoryPanel = mobileInputCanvas.transform.Find("StorySecretsPanel").gameObject;
        endOfLevelPanel = mobileInputCanvas.transform.Find("EndOfLevelPanel").gameObject;

        resumeButton = pausePanel.transform.Find("ResumeButton").gameObject;
        audioButton = pausePanel.transform.Find("AudioButton").gameObject;
        quitButton = pausePanel.transform.Find("QuitToMenuButton").gameObject;
        resetButton = pausePanel.transform.Find("ResetButton").gameObject;

        // Kept so that leaving a hovered button or reopening the pause panel can restore the
        // unhighlighted look.
        originalResumeSprite = resumeButton.GetComponent<Image>().sprite;
        originalAudioSprite = audioButton.GetComponent<Image>().sprite;
        originalQuitSprite = quitButton.GetComponent<Image>().sprite;
        originalResetSprite = resetButton.GetComponent<Image>().sprite;
    }

    void Update()
    {
        HandlePlayerInput();
        HandleDebugInput();
        HandleCycleColorsButtonActivation();
    }

    void HandleCycleColorsButtonActivation()
    {
        // The color-cycle button appears once the player has collected a color beyond the starting
        // white; nothing in this class hides it again.
        if(cycleColorsButton.activeSelf == false)
        {
            if(playerController.HasColors())
            {
                cycleColorsButton.SetActive(true);
            }
        }
    }

    void HandlePlayerFormChange()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Switch form
            PlayerController.Form newForm = (PlayerController.Form) (((int) playerController.GetCurrentForm() + 1) % (int) PlayerController.Form.NUM_FORMS);
            playerController.ChangeForm(newForm);

            // ChangeForm runs its coroutine only up to the first wait, so at this point the
            // reference can still be the old form's movement; later callbacks fetch it again.
            playerMovement = playerController.GetPlayerMovement();
        }
    }

    void HandlePlayerColorChange()
    {
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            OnCyclePlayerColors();
        }
    }

    void HandlePlayerInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // (Keyboard) Pause/Resume
        {
            // Whether the pause panel is visible decides if Escape resumes or pauses.
            if (pausePanel.activeSelf)
                OnResume();
            else
                OnPause();
        }

        HandlePlayerFormChange();

        HandlePlayerColorChange();
    }

    void HandleDebugInput()
    {
        if (Input.GetKeyDown(KeyCode.T)) // (Debug) Toggle slow motion
        {
            if (!isSlowMode)
            {
                Time.timeScale = slowTimeScale;
                isSlowMode = true;
            }
            else
            {
                Time.timeScale = 1.0f;
                isSlowMode = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.Y)) // (Debug) Toggle fast motion
        {
            if (!isFastMode)
            {
                Time.timeScale = fastTimeScale;
                isFastMode = true;
            }
            else
            {
                Time.timeScale = 1.0f;
                isFastMode = false;
            }
        }
    }

    public void OnExit()
    {
        // Time.timeScale is global and outlives LoadScene, so a paused value of 0 would freeze the
        // next scene; the scene at build index 0 is loaded.
        Time.timeScale = 1.0f; // Rember to unpause
        SceneManager.LoadScene(0);
    }

    public void OnPause()
    {
        // A scale of 0 stops scaled time and physics while the panel is shown.
        Time.timeScale = 0.0f;
        pausePanel.SetActive(true);

        resumeButton.GetComponent<Image>().sprite = originalResumeSprite;
        audioButton.GetComponent<Image>().sprite = originalAudioSprite;
        quitButton.GetComponent<Image>().sprite = originalQuitSprite;
    }

    public void OnResume()
    {
        // The resume button is left highlighted; OnPause restores its original sprite the next
        // time the panel opens.
        resumeButton.GetComponent<Image>().sprite = selectedResumeSprite;
        Time.timeScale = 1.0f;
        pausePanel.SetActive(false);
    }

    public void OnLeftPress()
    {
        playerMovement = playerController.GetPlayerMovement();

        if (playerMovement.IsDead())
            return;

        // Pressing toggles: a still player starts moving left (-1), and a player moving either way
        // stops (0), so pressing left while moving right halts instead of turning.
        if(playerMovement.directionX == 0)
        {
            playerMovement.directionX = -1.0f;
        }
        else
        {
            playerMovement.directionX = 0.0f;
        }
    }

    public void OnLeftRelease()
    {
        playerMovement = playerController.GetPlayerMovement();
        // Releasing always stops horizontal movement, with no dead check.
        playerMovement.directionX = 0.0f;
    }

    public void OnRightPress()
    {
        playerMovement = playerController.GetPlayerMovement();
        
        if (playerMovement.IsDead())
            return;

        // Mirrors OnLeftPress, with +1 for moving right.
        if (playerMovement.directionX == 0)
        {
            playerMovement.directionX = 1.0f;
        }
        else
        {
            playerMovement.directionX = 0.0f;
        }
    }

    public void OnRightRelease()
    {
        playerMovement = playerController.GetPlayerMovement();
        playerMovement.directionX = 0.0f;
    }

    public void OnCyclePlayerForms()
    {
        // Switch form
        PlayerController.Form newForm = (PlayerController.Form)(((int)playerController.GetCurrentForm() + 1) % (int)PlayerController.Form.NUM_FORMS);
        // The same wrap-around cycle as the Left Shift key, for the on-screen button.
        playerController.ChangeForm(newForm);

        playerMovement = playerController.GetPlayerMovement();
    }

    public void OnCyclePlayerColors()
    {
        playerController.CycleColor();
        // CycleColorCoroutine moves the color index forward before its first wait, so
        // GetCurrentColor already returns the new color when this runs straight after.
        SetEnemiesCollidersOnPlayerColor();
    }

    /// <summary>
    /// An enemy whose sprite color equals the player's current color switches off its own
    /// BoxCollider2D and uses its PlatformCollider child instead; every other enemy gets the
    /// reverse. FadeToWhite also calls this after the player turns white again.
    /// </summary>
    public void SetEnemiesCollidersOnPlayerColor()
    {
        // Update enemies colliders
        foreach (GameObject enemy in enemies)
        {
            Color enemyColor = enemy.GetComponent<SpriteRenderer>().color;
            BoxCollider2D standardCollider = enemy.GetComponent<BoxCollider2D>();
            BoxCollider2D platformCollider = enemy.transform.Find("PlatformCollider")?.GetComponent<BoxCollider2D>();

            // Enemy sprite colors must match the collected color values for an enemy to switch to
            // its platform collider.
            if (enemyColor == playerController?.GetCurrentColor())
            {
                standardCollider.enabled = false;
                platformCollider.enabled = true;
            }
            else
            {
                standardCollider.enabled = true;
                platformCollider.enabled = false;
            }
        }
    }

    public void OnJump()
    {
        playerMovement = playerController.GetPlayerMovement();
        playerMovement.HandleJump();
    }

    public void OnSlam()
    {
        playerMovement = playerController.GetPlayerMovement();
        playerMovement.HandleSlam();
    }

    // Audio Panel Button Callbacks
    public void OnBackFromAudioPanel()
    {
        audioSettingsPanel.SetActive(false);
    }

    public void OnGoToAudioPanel()
    {
        // Marks the audio button as chosen, then opens the settings panel.
        audioButton.GetComponent<Image>().sprite = selectedAudioSprite;
        audioSettingsPanel.SetActive(true);
    }

    // Secret Story Panel Button Callback
    public void OnCloseSecretsPanel()
    {
        secretStoryPanel.SetActive(false);

        // Re enable player movement
        playerMovement = playerController.GetPlayerMovement();
        // The flag is static, so this turns movement back on for every PlayerMovement, whichever
        // form is active.
        PlayerMovement.isMovementEnabled = true; // Need to access static var directly here

        Time.timeScale = 1.0f;
    }

    // Reset Level Button Callback
    public void OnResetLevel()
    {
        Time.timeScale = 1.0f; // Rember to unpause
        // Reloads the active scene by its name, after the time scale is restored.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // Resume Button Enter/Exit Callbacks
    public void OnEnterResumeButton()
    {
        // Each enter/exit pair swaps between the highlight sprite and the sprite captured in
        // Start.
        resumeButton.GetComponent<Image>().sprite = selectedResumeSprite;
    }

    public void OnExitResumeButton()
    {
        resumeButton.GetComponent<Image>().sprite = originalResumeSprite;
    }

    // Reset Button Enter/Exit Callbacks
    public void OnEnterResetButton()
    {
        resetButton.GetComponent<Image>().sprite = selectedResetSprite;
    }

    public void OnExitResetButton()
    {
        resetButton.GetComponent<Image>().sprite = originalResetSprite;
    }

    // Audio Button Enter/Exit Callbacks
    public void OnEnterAudioButton()
    {
        audioButton.GetComponent<Image>().sprite = selectedAudioSprite;
    }

    public void OnExitAudioButton()
    {
        audioButton.GetComponent<Image>().sprite = originalAudioSprite;
    }

    public void OnEnterQuitButton()
    {
        quitButton.GetComponent<Image>().sprite = selectedQuitSprite;
    }

    public void OnExitQuitButton()
    {
        quitButton.GetComponent<Image>().sprite = originalQuitSprite;
    }

    public void OnCloseEndOfLevelPanel()
    {
        // Hands the next-scene load to the first object tagged PaintWorldTrigger, so one such
        // object must be in the scene.
        GameObject paintWorldTrigger = GameObject.FindGameObjectWithTag("PaintWorldTrigger");
        paintWorldTrigger.GetComponent<PaintWorldTrigger>().LoadNextScene();
    }
}
