/*
 * Each frame, makes the wall passable and semi-transparent while the player's current color equals
 * the wall's starting sprite color, and solid and opaque otherwise.
 */
using UnityEngine;

public class ColoredWall : MonoBehaviour
{
    private PlayerController player;
    
    private BoxCollider2D boxCollider;
    private SpriteRenderer spriteRenderer;
    [Range(0f,1f)]
    public float fadeAlphaValue = 0.5f;
    private Color originalColor;
    // Start is called before the first frame update
    void Start()
    {
        // Requires an object named Player with a PlayerController in the scene at start.
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        boxCollider = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Captured before Update changes alpha, so the later comparison is against the unfaded
        // color.
        originalColor = spriteRenderer.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (player.GetCurrentColor() == originalColor) {
            boxCollider.enabled = false;
            // Only alpha changes and RGB is copied from the current sprite color; with
            // fadeAlphaValue 0.5 the wall is drawn at half opacity.
            spriteRenderer.color = new Color(spriteRenderer.color.r,
                                             spriteRenderer.color.g,
                                             spriteRenderer.color.b,
                                             fadeAlphaValue);
        } else {
            boxCollider.enabled = true;
            spriteRenderer.color = new Color(spriteRenderer.color.r,
                                             spriteRenderer.color.g,
                                             spriteRenderer.color.b,
                                             1);
        }
    }
}
