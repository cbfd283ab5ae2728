/*
 * Keeps the first instance alive across scene loads and exposes it through bgMusic; any later
 * instance destroys its own GameObject in Awake.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    [HideInInspector]
    public static BackgroundMusic bgMusic;
    private static bool created = false;

    private void Awake()
    {
        if (created) 
        {
            Destroy(this.gameObject);
        } else
        {
            DontDestroyOnLoad(this);
            bgMusic = this;
            created = true;
        }
    }
}
