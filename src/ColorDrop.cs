using UnityEngine;

/// <summary>
/// Grants its colour and layer to the player on touch. It is not removed, so it can grant again on
/// every entry.
/// </summary>
public class ColorDrop : MonoBehaviour
{
    public Color color;

    public LayerMask colorLayer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player")) {
            collision.gameObject.GetComponentInParent<PlayerController>().AddColor(color, colorLayer);
        }
    }
}
