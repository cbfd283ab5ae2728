/*
 * Owns the player's two form objects and switches between them, tracks the colors the player has
 * collected, and keeps sprites, trails, particles and the physics layer matched to the current
 * color. colorList and colorLayerList are both read at colorIndex, and Start puts white and the
 * White layer at index 0. Cycling to a color applies it after a short animation and then starts a
 * timed fade back to white, which in the end asks InputManager to update enemy colliders. Form
 * changes run as a coroutine that hides the old form, shows the new one at the same position and
 * makes GetPlayerMovement return the new form's movement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The values are used as numbers when cycling forms; NUM_FORMS is the count of forms, not a
    /// form the player can take.
    /// </summary>
    public enum Form
    {
        Inkman,
        Bounceman,
        NUM_FORMS
    };

    public GameObject inkMan;
    public GameObject bounceMan;
    /// <summary>
    /// How many seconds a collected color lasts before the flashing fade begins.
    /// </summary>
    public float fadeToWhiteWaitSeconds = 10.0f;
    [Tooltip("Player will flash from color to white for the last seconds for this value")]
    public float fadeToWhiteTransitionSeconds = 2.0f;
    /// <summary>
    /// Multiplier inside the sine that sets how quickly the fade flashes.
    /// </summary>
    public float fadeFlashingSpeed = 30.0f;

    // CAMERA ORTHOGRAPHY SIZE CHANGES BASED ON FORM
    public float inkkyOrthoSize = 5.0f;
    public float ballOrthoSize = 7.5f;

    [HideInInspector]
    public bool isKeyboardEnabled;

    PlayerMovement playerMovement;
    /// <summary>
    /// Starts at its default, Inkman (0), which matches the inkMan movement cached in Start.
    /// </summary>
    Form currentForm;
    /// <summary>
    /// Starts at 0, the white entry added in Start.
    /// </summary>
    int colorIndex;
    List<Color> colorList;
    List<LayerMask> colorLayerList;
    GameObject jumpButton, slamButton;
    InputManager inputManager;

    /// <summary>
    /// Handle to the running fade, so a new color cycle can stop it.
    /// </summary>
    private IEnumerator fadeToWhiteCoroutine;
    private CameraController cameraController;

    // Start is called before the first frame update
    void Start()
    {
        // Cache player movement
        playerMovement = inkMan.GetComponent<PlayerMovement>();

        // Add Ink baseline color 
        colorList = new List<Color>();
        colorLayerList = new List<LayerMask>();
        colorList.Add(Color.white);
        // NameToLayer returns a layer index, so this list holds indices and not bit masks.
        colorLayerList.Add(LayerMask.NameToLayer("White"));

        // Set Ink baseline color
        Color currentColor = colorList[colorIndex];
        Color trailColor = currentColor;
        // The trail goes from the full color down to the same color at zero alpha.
        trailColor.a = 0.0f;

        inkMan.GetComponent<SpriteRenderer>().color = currentColor;
        inkMan.GetComponentInChildren<TrailRenderer>().startColor = currentColor;
        inkMan.GetComponentInChildren<TrailRenderer>().endColor = trailColor;
        bounceMan.GetComponent<SpriteRenderer>().color = currentColor;
        bounceMan.GetComponentInChildren<TrailRenderer>().startColor = currentColor;
        bounceMan.GetComponentInChildren<TrailRenderer>().endColor = trailColor;

        var particleSystemMain = inkMan.GetComponentInChildren<ParticleSystem>().main;
        particleSystemMain.startColor = currentColor;
        particleSystemMain = bounceMan.GetComponentInChildren<ParticleSystem>().main;
        particleSystemMain.startColor = currentColor;
        // SlamEffect must be a child of bounceMan with exactly that name.
        particleSystemMain = bounceMan.transform.Find("SlamEffect").GetComponent<ParticleSystem>().main;
        particleSystemMain.startColor = currentColor;

        // Set Ink player baseline layer
        int currentLayer = colorLayerList[colorIndex];
        inkMan.layer = currentLayer;
        bounceMan.layer = currentLayer;

        // Buttons
        GameObject mobileInputCanvas = GameObject.Find("Canvas");

        jumpButton = mobileInputCanvas.transform.Find("JumpButton").gameObject;
        slamButton = mobileInputCanvas.transform.Find("SlamButton").gameObject;

        // Kept so FadeToWhite can update enemy colliders once the player is white again.
        inputManager = mobileInputCanvas.GetComponentInChildren<InputManager>();

        cameraController = GameObject.Find("Main Camera").GetComponent<CameraController>();

        // Check mobile platform
        if (Application.platform == RuntimePlatform.Android)
        {
            isKeyboardEnabled = false;
        }
        else
        {
            isKeyboardEnabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public PlayerMovement GetPlayerMovement() 
    { 
        return playerMovement; 
    }

    public void CycleColor() 
    {
        // Started by name so the string matches the method. Rapid presses can run several of these
        // coroutines at once; each stops the previous fade before starting its own.
        StartCoroutine("CycleColorCoroutine");
    }

    private IEnumerator CycleColorCoroutine() 
    {
        if (fadeToWhiteCoroutine != null)
        {
            // Stops a waiting fade at once, so it cannot turn the player white during the 0.25 s
            // animation below.
            StopCoroutine(fadeToWhiteCoroutine);
        }

        Animator animator = playerMovement.GetComponent<Animator>();

        // Decide new index
        colorIndex = (colorIndex + 1) % colorList.Count;
        // With white plus two colors, index 2 wraps to 0 and is moved to 1, so cycling goes 1, 2,
        // 1, 2 and never returns to white; with only white it stays at 0.
        if (colorIndex == 0 && colorList.Count > 1) 
            colorIndex++; // Do not reset to white color is unless there is only one color.

        // Set animation
        animator.SetBool("isChangingColor", true);
        // WaitForSeconds uses scaled time, so with timeScale at 0 the color change waits until the
        // game resumes.
        yield return new WaitForSeconds(0.25f);
        animator.SetBool("isChangingColor", false);

        // Set color
        Color currentColor = colorList[colorIndex];
        Color trailColor = currentColor;
        trailColor.a = 0.0f;

        inkMan.GetComponent<SpriteRenderer>().color = currentColor;
        inkMan.GetComponentInChildren<TrailRenderer>().startColor = currentColor;
        inkMan.GetComponentInChildren<TrailRenderer>().endColor = trailColor;
        bounceMan.GetComponent<SpriteRenderer>().color = currentColor;
        bounceMan.GetComponentInChildren<TrailRenderer>().startColor = currentColor;
        bounceMan.GetComponentInChildren<TrailRenderer>().endColor = trailColor;

        var particleSystemMain = inkMan.GetComponentInChildren<ParticleSystem>().main;
        particleSystemMain.startColor = currentColor;
        particleSystemMain = bounceMan.GetComponentInChildren<ParticleSystem>().main;
        particleSystemMain.startColor = currentColor;
        particleSystemMain = bounceMan.transform.Find("SlamEffect").GetComponent<ParticleSystem>().main;
        particleSystemMain.startColor = currentColor;

        // Set layer
        int currentLayer = colorLayerList[colorIndex];
        // Both forms get the layer, so whichever form is swapped in already matches.
        inkMan.layer = currentLayer;
        bounceMan.layer = currentLayer;

        // Start fadeToWhite, stopping one that another cycle started during the delay above
        if (fadeToWhiteCoroutine != null)
        {
            StopCoroutine(fadeToWhiteCoroutine);
        }
        fadeToWhiteCoroutine = FadeToWhite();
        StartCoroutine(fadeToWhiteCoroutine);
    } 

    /// <summary>
    /// Waits fadeToWhiteWaitSeconds, flashes the active form's sprite between its color and white
    /// for fadeToWhiteTransitionSeconds, then sets every visual, the layer and colorIndex back to
    /// white.
    /// </summary>
    public IEnumerator FadeToWhite()
    {
        yield return new WaitForSeconds(fadeToWhiteWaitSeconds);

        SpriteRenderer spriteRenderer = null;
        switch(currentForm)
        {
            case Form.Inkman:
                // Looks for children of this object by name, so InkMan and BounceMan must be
                // children called exactly that.
                spriteRenderer = transform.Find("InkMan").GetComponent<SpriteRenderer>();
                break;
            case Form.Bounceman:
                spriteRenderer = transform.Find("BounceMan").GetComponent<SpriteRenderer>();
                break;
        }
        
        float timeElapsed = 0f;
        Color currentColor = colorList[colorIndex];
        Color nextColor = Color.white;

        while (timeElapsed < fadeToWhiteTransitionSeconds)
        {
            float currentTime = timeElapsed / fadeToWhiteTransitionSeconds;
            // The weight |sin(t² × speed)| swings between 0 and 1 faster and faster as t goes from
            // 0 to 1; with speed 30, t = 0.5 gives |sin(7.5)| ≈ 0.94, which is mostly white.
            spriteRenderer.color = Color.Lerp(currentColor, nextColor, Mathf.Abs(Mathf.Sin(currentTime * currentTime * fadeFlashingSpeed)));
            timeElapsed += Time.deltaTime;
            // Elapsed time is added up from deltaTime, and each step waits about one frame.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        Color currentWhite = Color.white;
        Color trailColor = currentWhite;
        trailColor.a = 0.0f;

        inkMan.GetComponent<SpriteRenderer>().color = currentWhite;
        inkMan.GetComponentInChildren<TrailRenderer>().startColor = currentWhite;
        inkMan.GetComponentInChildren<TrailRenderer>().endColor = trailColor;
        bounceMan.GetComponent<SpriteRenderer>().color = currentWhite;
        bounceMan.GetComponentInChildren<TrailRenderer>().startColor = currentWhite;
        bounceMan.GetComponentInChildren<TrailRenderer>().endColor = trailColor;

        var particleSystemMain = inkMan.GetComponentInChildren<ParticleSystem>().main;
        particleSystemMain.startColor = currentWhite;
        particleSystemMain = bounceMan.GetComponentInChildren<ParticleSystem>().main;
        particleSystemMain.startColor = currentWhite;
        particleSystemMain = bounceMan.transform.Find("SlamEffect").GetComponent<ParticleSystem>().main;
        particleSystemMain.startColor = currentWhite;

        // Index 0 always holds the White layer, because Start adds it first and AddColor only
        // appends.
        int whiteLayer = colorLayerList[0];
        inkMan.layer = whiteLayer;
        bounceMan.layer = whiteLayer;

        // The index is reset before the collider update, so GetCurrentColor returns white for that
        // pass.
        colorIndex = 0;
        inputManager.SetEnemiesCollidersOnPlayerColor();
    }

    public void ChangeForm(Form newForm) 
    {
        // Started by name with an argument, which Unity passes to ChangeFormCoroutine as its one
        // parameter.
        StartCoroutine("ChangeFormCoroutine", newForm);
    }

    private IEnumerator ChangeFormCoroutine(Form newForm)
    {
        // Asking for the form already active does nothing, not even the animation.
        if (newForm == currentForm)
            yield break;

        Animator animator = playerMovement.GetComponent<Animator>();

        // Set animation
        animator.SetBool("isTransforming", true);
        yield return new WaitForSeconds(0.5f);
        animator.SetBool("isTransforming", false);

        // Taken from the old form and given to the new one after the swap, so the player stays in
        // place.
        Vector3 playerPosition = playerMovement.transform.position;

        // Reset velocity
        playerMovement.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        playerMovement.directionX = 0.0f;

        // Disable form
        switch (currentForm)
        {
            case Form.Inkman:
                inkMan.SetActive(false);
                jumpButton.SetActive(false);
                break;
            case Form.Bounceman:
                bounceMan.SetActive(false);
                slamButton.SetActive(false);
                break;
        }

        // Enable new form
        switch (newForm)
        {
            case Form.Inkman:
                playerMovement = inkMan.GetComponent<PlayerMovement>();
                playerMovement.canJump = true; // This is based on the powerup upgrades that each form has
                currentForm = Form.Inkman;
                inkMan.SetActive(true);
                jumpButton.SetActive(true);
                // Each form sets its own camera orthographic size.
                cameraController.UpdateCameraSize(inkkyOrthoSize);
                break;

            case Form.Bounceman:
                playerMovement = bounceMan.GetComponent<PlayerMovement>();
                playerMovement.canSlam = true;
                currentForm = Form.Bounceman;
                bounceMan.SetActive(true);
                slamButton.SetActive(true);
                cameraController.UpdateCameraSize(ballOrthoSize);
                break;
        }

        playerMovement.transform.position = playerPosition;
        // The new form's body is also set to zero velocity, so it starts still.
        playerMovement.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    public Form GetCurrentForm()
    {
        return currentForm;
    }

    public Color GetCurrentColor()
    {
        // Returns white both before any cycle and after a fade has finished.
        return colorList[colorIndex];
    }

    public bool HasColors()
    {
        // White is always at index 0, so more than one entry means a color has been collected.
        return colorList.Count > 1;
    }

    public void SetRespawnPoint(Transform respawnTransform)
    {
        // Both forms share one respawn point, so either can respawn after a swap.
        inkMan.GetComponent<PlayerMovement>().respawnPoint = respawnTransform;
        bounceMan.GetComponent<PlayerMovement>().respawnPoint = respawnTransform;
    }

    public void AddColor(Color color, LayerMask colorLayer)
    {
        // A color picked up twice is not added again, so it does not add an extra cycle step.
        if (!colorList.Contains(color))
        {
            colorList.Add(color);
        }

        // THIS IS UGLY, BUT MAKES IT WORK
        // The mask becomes its layer index before the check, as the list holds indices.
        colorLayer = (int) Mathf.Log(colorLayer, 2);
        // For a mask with only layer 8 set, the value 256 gives log2(256) = 8, and that index is
        // what gets checked and stored; the mask needs exactly one bit set.
        if(!colorLayerList.Contains(colorLayer))
        {
            colorLayerList.Add(colorLayer);
        }
    }
}
