using UnityEngine;

// Controls the movement of an enemy between two given points
public class EnemyAIController : MonoBehaviour
{
    public Transform startTransform;
    public Transform endTransform;
    public float speed = 5f;
    public bool isGroundEnemy = true; // determines whether the enemy moves on the x-axis or y-axis

    private Rigidbody2D rb;
    private SpriteRenderer sr;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 velocity;

    private float direction = 1f;

    private Color currentColor;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        currentColor = GetComponent<SpriteRenderer>().color;
        startPosition = startTransform.position;
        endPosition = endTransform.position;
        // Starts at the start point moving toward the end point.
        transform.position = startPosition;
    }

    void Update()
    {
        UpdateMovement();
        // moving right
        if (isGroundEnemy && transform.position.x >= endPosition.x) {
            sr.flipX = false;
            direction = -1f;
        }
        // moving left
        if (isGroundEnemy && transform.position.x <= startPosition.x) {
            sr.flipX = true;
            direction = 1f;
        }

        // Going up
        if (!isGroundEnemy && transform.position.y >= endPosition.y) {
            direction = -1f;
        }
        // Going down
        if (!isGroundEnemy && transform.position.y <= startPosition.y) {
            direction = 1f;
        }
    }

    // Updates the enemy movement based on the given speed and direction
    void UpdateMovement()
    {
        if (isGroundEnemy) {
            velocity = new Vector2(direction * speed, 0f);
        }
        else {
            velocity = new Vector2(0f, direction * speed);
        }

        // Moves the transform directly rather than through the Rigidbody2D.
        transform.position += velocity * Time.deltaTime;
    }
}
