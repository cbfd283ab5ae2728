using UnityEngine;
using System.Collections;

/// <summary>
/// Knocks a player away on trigger entry when the player's colour differs from this sprite's, then
/// re-enables movement after a delay.
/// </summary>
public class PushPlayerOnCollision : MonoBehaviour
{
    public float force = 100f;
    [Range(0,1)]
    public float pushTrauma = 0.2f;
    [Range(0, 1)]
    public float bounceTrauma = 0.1f;

    public bool shouldPushPlayer = true;
    public float pushBackEffectsDuration = 0.5f;
    public float pushBackDisabledMovementDuration = 0.5f;
    public Color currentColor;
    public GameObject pushBackAudio;

    private ParticleSystem pushbackParticleEffects; 
    private float pushbackAudioDuration;
    /// <summary>
    /// Set for the whole push coroutine so overlapping triggers start at most one push at a time.
    /// </summary>
    private bool isPushing;

    void Start()
    {
        // Read once at start, so later sprite colour changes do not affect the comparison.
        currentColor = GetComponent<SpriteRenderer>().color;
        pushbackParticleEffects = GetComponentInChildren<ParticleSystem>();
        if (pushBackAudio)
        {
            var audioSource = pushBackAudio.GetComponent<AudioSource>();
            // Spawned audio copies are destroyed after exactly one clip length.
            pushbackAudioDuration = audioSource.clip.length;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!shouldPushPlayer)
            return;
        GameObject player = collision.gameObject;
        if (player.CompareTag("Player") && !isPushing)
        {
            PlayerMovement pm = player.GetComponentInParent<PlayerMovement>();
            // Dead players are never pushed.
            if (pm && pm.IsDead())
                return;
            Color playerColor = collision.gameObject.GetComponentInParent<PlayerController>().GetCurrentColor();
            // Exact Color equality, so matching colours must be identical in every channel.
            if (currentColor != playerColor)
            {
                Vector2 dir = player.transform.position - transform.position;
                dir.Normalize();
                // Apply a force and add some trauma to the Camera
                StartCoroutine(PushPlayer(player, dir));
                
            }
        }
    }

    IEnumerator PushPlayer(GameObject player, Vector2 dir)
    {
        isPushing = true;
        if (pushBackAudio)
        {
            Destroy(Instantiate(pushBackAudio), pushbackAudioDuration);
        }
        // Zeroing velocity first makes the knockback the same strength whatever the player was
        // doing.
        player.GetComponentInParent<PlayerMovement>().GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // Static flag, so this disables movement for every PlayerMovement, not just this player.
        PlayerMovement.isMovementEnabled = false; 
        player.GetComponentInParent<Rigidbody2D>().AddForce(dir * force);
        Camera.main.GetComponent<CameraController>().AddTrauma(this.pushTrauma);
        StartCoroutine(PlayPushParticleEffects(player.transform));
        yield return new WaitForSeconds(pushBackDisabledMovementDuration);
        PlayerMovement.isMovementEnabled = true;
        isPushing = false;
    }

    /// <summary>
    /// Rotates the child particle system to face the pushed object; an object straight to the
    /// right gives angle 0.
    /// </summary>
    IEnumerator PlayPushParticleEffects(Transform objectBeingPushed)
    {
        
        // calculate direction from this object to the object being pushed 
        var direction = (objectBeingPushed.position - transform.position).normalized;
        // get angle between the world's right axis and the calculated direction, as the angles
        // below are set in world space
        var angle = Vector2.SignedAngle(Vector2.right, direction);
        // rotate the particle effects 
        var angles = new Vector3(0, 0 , angle);
        pushbackParticleEffects.transform.eulerAngles = angles;
        // play the particle effects 
        pushbackParticleEffects.Play();
        yield return new WaitForSeconds(pushBackEffectsDuration);
        pushbackParticleEffects.Stop();
    }
}
