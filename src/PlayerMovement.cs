/*
 * Moves a player that has two forms. In Update it reads keyboard input when enabled, flips the
 * sprite, mirrors the trail and refreshes the grounded state. FixedUpdate then moves the body
 * according to the current form. Inkman sets its horizontal velocity directly and falls slowly.
 * Bounceman pushes with force up to a speed cap. Space jumps as Inkman and slams as Bounceman, and
 * CheckGrounded allows one slam between landings. Die freezes the body for two seconds and then
 * moves it to respawnPoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerMovement : MonoBehaviour
{
    public bool canFloat = true;
    public bool canJump = true;
    public bool canSlam = true;

    public float maxSpeed = 5f;
    public float moveForce = 5f;
    public float jumpForce = 10f;
    public float jumpDelay = 0.4f;
    public float slamForce = 50f;
    [Range(0.0f, 1.0f)] public float slamTrauma = 0.2f;
    public float maxFallSpeed = -4f;
    public float extraSlamForceModifier = 1.5f;
    public float extraSlamVelocityYValue = 2f;

    /// <summary>
    /// Holds the raw horizontal axis, -1, 0 or 1, when read from the keyboard. Because it is
    /// public, other code can set it when keyboard input is off.
    /// </summary>
    public float directionX;
    private float trailOriginalXPosition;
    private GameObject trailRendererObject;
    private ParticleSystem slamEffect;
    private AudioSource slamEffectSound;
    private PlayerController playerController;
    private Rigidbody2D rb;
    private BoxCollider2D boxCollider;
    private CircleCollider2D circleCollider;
    private SpriteRenderer sr;
    private bool isGrounded;
    private bool hasAlreadySlammed;
    private LayerMask groundLayers;
    private bool isDead;

    /// <summary>
    /// Static, so the flag is shared by every instance. When it is false, Update and FixedUpdate
    /// skip all input and movement.
    /// </summary>
    [HideInInspector]
    public static bool isMovementEnabled = true;

    // Start is called before the first frame update
    void Start()
    {
        playerController = GetComponentInParent<PlayerController>();
        rb = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();
        circleCollider = GetComponent<CircleCollider2D>();
        groundLayers = LayerMask.GetMask("Ground", "Red", "Blue", "Yellow");
        sr = GetComponent<SpriteRenderer>();
        trailRendererObject = transform.Find("Trail").gameObject;
        // Stores the trail's starting x so the trail can be mirrored to the other side when the
        // player faces left.
        trailOriginalXPosition = trailRendererObject.transform.localPosition.x;

        // The slam effect and its sound are looked up only when floating is off. HandleSlam plays
        // both, so slamming depends on this lookup having run.
        if (!canFloat)
        {
            slamEffect = transform.Find("SlamEffect").GetComponent<ParticleSystem>();
            slamEffectSound = slamEffect.GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isDead)
        {
            return;
        }

        if (!isMovementEnabled)
        {
            return;
        }

        if (playerController.isKeyboardEnabled)
        {
            UpdateFromKeyboard();
        }

        // When directionX is 0, the sprite keeps its last facing and the trail stays where it is.
        if (directionX > 0)
        {
            sr.flipX = false;
            trailRendererObject.transform.localPosition = 
                    new Vector3(trailOriginalXPosition, 
                    trailRendererObject.transform.localPosition.y,
                    trailRendererObject.transform.localPosition.z);
        }
        else if (directionX < 0)
        {
            sr.flipX = true;
            // Mirrors the trail across the player. An original x of -0.3 becomes 0.3, so the trail
            // stays behind the player.
            trailRendererObject.transform.localPosition =
                    new Vector3(-1 * trailOriginalXPosition,
                    trailRendererObject.transform.localPosition.y,
                    trailRendererObject.transform.localPosition.z);
        }

        // Runs every frame so HandleJump and HandleSlam use a fresh grounded state.
        CheckGrounded();
    }

    void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }

        if (!isMovementEnabled)
        {
            return;
        }

        PlayerController.Form form = playerController.GetCurrentForm();

        if (form == PlayerController.Form.Inkman)
        {
            // Move Left and Right
            float moveHorizontal = directionX * maxSpeed;

            // Setting the velocity directly gives instant speed with no acceleration, while
            // gravity still controls y.
            rb.velocity = new Vector2(moveHorizontal, rb.velocity.y);

            HandleFloat();
        }
        else if (form == PlayerController.Form.Bounceman)
        {
            // With no input, Bounceman stops sideways at once instead of sliding.
            if (directionX == 0)
            {
                rb.velocity = new Vector2(0, rb.velocity.y);
                return;
            }

            Vector2 force = new Vector2(directionX, 0) * moveForce;
            rb.AddForce(force);

            // The speed cap is applied after the force. With maxSpeed 5, an x velocity of 6.2 is
            // cut to 5.
            float clampedXVelocity = Mathf.Clamp(rb.velocity.x, -maxSpeed, maxSpeed);
            rb.velocity = new Vector2(clampedXVelocity, rb.velocity.y);
        }
    }

    private void UpdateFromKeyboard()
    {
        directionX = Input.GetAxisRaw("Horizontal");

        // GetKeyDown is only true on the frame of the press, so it is read in Update and not in
        // FixedUpdate.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            switch (playerController.GetCurrentForm())
            {
                case PlayerController.Form.Inkman:
                    HandleJump();
                    break;
                case PlayerController.Form.Bounceman:
                    HandleSlam();
                    break;
            }
        }
    }

    /// <summary>
    /// Handle jump up with extra force if grounded.
    /// </summary>
    public void HandleJump()
    {
        if (isDead || !canJump)
        {
            return;
        }

        if (isGrounded)
        {
            jumpAudio.Play();
            rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            // JumpDelay turns canJump off for jumpDelay seconds (0.4 by default), which blocks a
            // second jump while the player is still touching the ground after takeoff.
            StartCoroutine(JumpDelay());
        }
    }

    IEnumerator JumpDelay()
    {
        canJump = false;
        yield return new WaitForSeconds(jumpDelay);
        canJump = true;
    }

    IEnumerator SlamDelay()
    {
        canSlam = false;
        // The slam cooldown reuses jumpDelay, not a separate value.
        yield return new WaitForSeconds(jumpDelay);
        canSlam = true;
    }

    /// <summary>
    /// Handle quick slam downwards if not grounded.
    /// Can only slam once while in the air.
    /// </summary>
    public void HandleSlam()
    {
        // hasAlreadySlammed is cleared only when CheckGrounded finds ground, so at most one slam
        // is possible per airtime.
        if (!isGrounded && !HasSlammed() && canSlam)
        {
            var velocityBeforeSlam = rb.velocity;

            // Zeroing vertical velocity first means upward motion does not weaken the downward
            // impulse.
            var reset = rb.velocity;
            reset.y = 0;
            rb.velocity = reset;

            Camera.main.GetComponent<CameraController>().AddTrauma(slamTrauma);

            // A slam near the top of an arc gets extra force. With the defaults, a y speed of 1.5
            // gets an impulse of 50 × 1.5 = 75, while a fall at -6 gets 50.
            if (Mathf.Abs(velocityBeforeSlam.y) <= extraSlamVelocityYValue)
            {
                rb.AddForce(Vector2.down * slamForce * extraSlamForceModifier, ForceMode2D.Impulse);
            }
            else
            {
                rb.AddForce(Vector2.down * slamForce, ForceMode2D.Impulse);
            }

            slamEffectSound.Play();
            slamEffect.Play();
            hasAlreadySlammed = true;

            StartCoroutine("SlamDelay");
        }
    }

    /// <summary>
    /// Slow down downwards velocity resulting in floating, but still can go up normally.
    /// </summary>
    public void HandleFloat()
    {
        // Only downward motion is limited. A y of -7 is clamped to maxFallSpeed -4, and rising is
        // not touched.
        if (canFloat && rb.velocity.y < 0)
        {
            rb.velocity = new Vector2(rb.velocity.x, Mathf.Clamp(rb.velocity.y, maxFallSpeed, 0));
        }
    }

    public bool CheckGrounded()
    {
        // Any other form keeps a distance of 0.
        float castDistance = 0;
        PlayerController.Form form = playerController.GetCurrentForm();

        if (form == PlayerController.Form.Inkman)
        {
            castDistance = 1f;
        }
        else if (form == PlayerController.Form.Bounceman)
        {
            castDistance = 1.5f * 2;
        }

        ContactFilter2D filter = new ContactFilter2D();
        filter.SetLayerMask(groundLayers);
        // A default filter with no layer mask, so the second cast can hit any collider. Its hits
        // are checked by the loop below.
        ContactFilter2D noFilter = new ContactFilter2D();
        List<RaycastHit2D> results = new List<RaycastHit2D>();
        List<RaycastHit2D> noFilterResults = new List<RaycastHit2D>();

        switch (form)
        {
            case PlayerController.Form.Inkman:
                Physics2D.BoxCast(transform.position, boxCollider.bounds.size, 0f, Vector2.down, filter, results, castDistance);
                Physics2D.BoxCast(transform.position, boxCollider.bounds.size, 0f, Vector2.down, noFilter, noFilterResults, castDistance);
                break;
            case PlayerController.Form.Bounceman:
                Physics2D.CircleCast(transform.position, circleCollider.radius, Vector2.down, filter, results, castDistance);
                Physics2D.CircleCast(transform.position, circleCollider.radius, Vector2.down, noFilter, noFilterResults, castDistance);
                break;
        }

        // Merges both result lists. Ground counts if any hit passes the checks in the loop.
        results.AddRange(noFilterResults);
        isGrounded = false;

        foreach(RaycastHit2D rayCastHit in results)
        {
            // Colliders whose names contain "hazardmap" or "death", in any case, never count as
            // ground.
            bool isHazardMap = rayCastHit.collider.name.ToLower().Contains("hazardmap") || rayCastHit.collider.name.ToLower().Contains("death");

            // The player's own collider is skipped because the unfiltered cast can hit it.
            if (rayCastHit.collider != null && rayCastHit.collider.gameObject != this.gameObject && !isHazardMap)
            {
                isGrounded = true;
                // Landing makes the next slam available again.
                hasAlreadySlammed = false;
                break;
            }
        }

        return isGrounded;
    }

    public bool HasSlammed()
    {
        return hasAlreadySlammed;
    }

    public GameObject deathAudioPrefab;

    public void Die()
    {
        StartCoroutine("PlayerDeath");
    }

    /// <summary>
    /// While isDead is set, Update, FixedUpdate and HandleJump do nothing. The spawned death sound
    /// object is destroyed after the same two seconds.
    /// </summary>
    IEnumerator PlayerDeath()
    {
        var deathAudio = Instantiate(deathAudioPrefab);
        Destroy(deathAudio, 2.0f);
        isDead = true;
        float deadTimer = 2f;
        rb.velocity = Vector2.zero;
        // A static body is not moved by physics, so the player stays still where they died.
        rb.bodyType = RigidbodyType2D.Static;

        yield return new WaitForSeconds(deadTimer);

        rb.bodyType = RigidbodyType2D.Dynamic;
        isDead = false;
        // Clearing direction stops leftover input from moving the player right after respawn.
        directionX = 0;
        transform.SetPositionAndRotation(respawnPoint.transform.position, respawnPoint.transform.rotation);
    }

    public bool IsDead()
    {
        return isDead;
    }

    public Transform respawnPoint;
    public AudioSource jumpAudio;
}
