/*
 * A hazard that kills the player on contact. When it is not button-activated, it cycles on its
 * own: visible and solid for upTime seconds, then hidden and non-solid for cooldownTime seconds.
 * One timer, reset at each switch, times both phases.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class GeyserTrap : MonoBehaviour
{
    public bool isButtonActivated = true;
    public float upTime = 2f;
    public float cooldownTime = 2f;
    
    private float timer;
    private SpriteRenderer spriteRenderer;
    private bool isEnabled = true;
    private BoxCollider2D boxCollider;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Button-activated traps skip the cycle and stay as they are, while GeyserButton turns
        // them on and off through their GameObject.
        if (isButtonActivated)
        {
            return;
        }
        
        if (timer >= upTime && isEnabled)
        {
            spriteRenderer.enabled = false;
            boxCollider.enabled = false;
            timer = 0;
            isEnabled = false;
        }
        
        // This cannot fire in the same frame as the block above unless cooldownTime is 0 or less,
        // because the timer was just reset to 0.
        if (timer >= cooldownTime && !isEnabled)
        {
            spriteRenderer.enabled = true;
            boxCollider.enabled = true;
            timer = 0;
            isEnabled = true;
        }
        
        timer += Time.deltaTime;
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject collidingObject = collision.gameObject;
        
        if (collidingObject.CompareTag("Player"))
        {
            // Die is called on every player contact, with no IsDead check here.
            collidingObject.GetComponent<PlayerMovement>().Die();
        }
    }
}
