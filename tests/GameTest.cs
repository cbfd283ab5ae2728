using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads its scene fresh through the example host, from this static state: normal time,
/// movement enabled, no stored preferences and the desktop platform. The music object and
/// BackgroundMusic.created stay from the first scene load of the run.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Time.timeScale = 1f;
        PlayerMovement.isMovementEnabled = true;
        PlayerPrefs.DeleteAll();
        Application.platform = RuntimePlatform.LinuxPlayer;
    }

    protected static string Load(string scene = "Level 1")
    {
        return Host.Start(scene);
    }

    protected static string Run(params string[] lines)
    {
        string output = null;
        foreach (string line in lines)
        {
            output = Host.Run(line);
        }
        return output;
    }

    protected static GameObject Find(string path)
    {
        return Host.FindAny(path);
    }

    protected static PlayerController Player
    {
        get { return Find("Player").GetComponent<PlayerController>(); }
    }

    protected static PlayerMovement Movement
    {
        get { return Player.GetPlayerMovement(); }
    }

    protected static Rigidbody2D Body
    {
        get { return Movement.GetComponent<Rigidbody2D>(); }
    }
}
