/*
 * Shows the sprites one after another in a UI Image after StartPlayStory is called;
 * finishedPlayingStory stays false while the sequence runs, so other code can poll it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StoryPlayer : MonoBehaviour
{

    [SerializeField]
    private GameObject storyPlayerPanel;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Sprite[] sprites;
    private int spriteIndex;
    public float delaySecondsForEachImage = 2;

    public bool finishedPlayingStory = true;

    void Start()
    {
        // An empty array leaves the image's current sprite untouched instead of indexing out of
        // range.
        if (sprites.Length > 0)
        {
            image.sprite = sprites[spriteIndex];
        }
    }

    public void StartPlayStory()
    {
         if (sprites.Length > 0)
        {
            // Started by name, so the method name must stay "PlayStory"; a second call starts the
            // sequence over.
            StopCoroutine("PlayStory");
            StartCoroutine("PlayStory");
        }
    }

    public IEnumerator PlayStory()
    {
        spriteIndex = 0;
        finishedPlayingStory = false;
        // Example: three sprites with a 2 second delay finish about 6 seconds after starting,
        // because the last image also waits its full delay.
        while (spriteIndex < sprites.Length)
        {
            image.sprite = sprites[spriteIndex];
            yield return new WaitForSeconds(delaySecondsForEachImage);
            spriteIndex++;
        }
        finishedPlayingStory = true;
        spriteIndex = 0;
    }
}
