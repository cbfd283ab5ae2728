using UnityEngine;

/// <summary>
/// Contains no behaviour.
/// </summary>
public class ColoredPlatform : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
