using UnityEngine;

/// <summary>
/// Empty placeholder with no pause behaviour yet.
/// </summary>
public class PauseMenu : MonoBehaviour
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
