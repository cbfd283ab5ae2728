/*
 * Checks the player's two forms through keys, Android buttons and triggers: walking, jumping and
 * floating down, slamming, switching form and cycling collected colours. The tests read the active
 * form's Rigidbody2D velocity and position after set frame counts. Several bounds allow for a
 * speed cap applied before the physics step adds that frame's force or gravity. LeftShift and
 * LeftControl are followed by waits so the form or colour change has finished before it is
 * checked.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void WalkMovesInkmanAtMaxSpeedAndPushesBouncemanUpToIt()
    {
        Load();
        GameObject trail = Find("Player/InkMan/Trail");
        // Twelve frames right reach the top speed of 5. Turning sets -5 at once, flips the sprite
        // and moves the trail to local x 0.4.
        Run("RightArrow 12");
        Assert.Equal(5f, Body.velocity.x);
        Assert.True(Movement.transform.position.x > 0.8f);
        Run("LeftArrow 2");
        Assert.Equal(-5f, Body.velocity.x);
        Assert.True(Movement.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0.4f, trail.transform.localPosition.x, 3);
        Run("wait 2");
        Assert.Equal(0f, Body.velocity.x);

        // As BounceMan, 12 frames left reach only -0.5 to -2, because this form builds speed
        // gradually.
        Run("LeftShift", "wait 40", "LeftArrow 12");
        Assert.InRange(Body.velocity.x, -2f, -0.5f);
        Run("LeftArrow 120");
        // Capped before the physics step adds the frame's force.
        Assert.InRange(Body.velocity.x, -5.1f, -5f);
    }

    [Fact]
    public void OnAndroidTheButtonsWalkUntilReleasedOrPressedAgainAndJump()
    {
        // The platform is set before Load so the scene starts with the Android controls.
        Application.platform = RuntimePlatform.Android;
        Load();
        Run("call InputManager.OnRightPress", "wait 30");
        Assert.Equal(5f, Body.velocity.x);
        Assert.InRange(Movement.transform.position.x, 2.4f, 2.6f);
        Run("call InputManager.OnRightRelease", "wait 2");
        Assert.Equal(0f, Body.velocity.x);
        // A second press of the same button stops the walk, just as a release does.
        Run("call InputManager.OnLeftPress", "wait 5", "call InputManager.OnLeftPress", "wait 2");
        Assert.Equal(0f, Body.velocity.x);
        // The keyboard is off: Space does not jump, the button does.
        Run("Space");
        Assert.Equal(0f, Body.velocity.y);
        Run("call InputManager.OnJump");
        // The jump button gives the same upward speed of 10 that Space gives on desktop.
        Assert.Equal(10f, Body.velocity.y, 1);
    }

    [Fact]
    public void JumpOnlyFromTheGroundThenFloatDown()
    {
        Load();
        Run("Space");
        Assert.Equal(10f, Body.velocity.y, 1);
        // Five frames into the air, Space does not jump again, and gravity has already brought the
        // speed under 9.5.
        Run("wait 5", "Space");
        Assert.True(Body.velocity.y < 9.5f);
        float lowest = 0;
        for (int frame = 0; frame < 180; frame++)
        {
            Run("wait 1");
            // With lowest as the upper bound, Clamp keeps the smaller value, so lowest tracks the
            // fastest fall, starting from 0.
            lowest = Mathf.Clamp(Body.velocity.y, -100, lowest);
        }
        // Capped before each physics step, so the step's gravity shows on top.
        Assert.InRange(lowest, -4.2f, -4f);
        Assert.Equal(0.5f, Movement.transform.position.y, 2);
        Assert.Contains("grounded=True", Run("wait 1"));
    }

    [Fact]
    public void SlamOncePerAirtimeWithTraumaSoundAndEffect()
    {
        Load();
        // BounceMan is lifted to y 60, so Space in the air slams at -75.
        Run("LeftShift", "wait 40", "move BounceMan 2 60", "wait 1", "Space");
        Assert.Equal(-75f, Body.velocity.y, 1);
        GameObject slamEffect = Find("Player/BounceMan/SlamEffect");
        Assert.Equal(1, slamEffect.GetComponent<AudioSource>().playCount);
        Assert.True(slamEffect.GetComponent<ParticleSystem>().isPlaying);
        Run("wait 1");
        // The slam's trauma shows on the next frame as a camera roll.
        Assert.NotEqual(0f, Camera.main.transform.rotation.eulerAngles.z);

        // A second Space in the same airtime does not slam again, so the speed only grows under
        // gravity.
        Run("wait 30", "Space");
        Assert.True(Body.velocity.y < -75f);
        Run("wait 60", "move BounceMan 2 60", "wait 1", "Space");
        // After landing, the new airtime allows one more slam, so the sound has played twice.
        Assert.Equal(2, slamEffect.GetComponent<AudioSource>().playCount);
    }

    [Fact]
    public void SwitchFormByKeyButtonAndTrigger()
    {
        Load();
        // The form switch takes more than 25 and at most 35 frames after LeftShift.
        Run("RightArrow 12", "LeftShift", "wait 25");
        Assert.Equal(PlayerController.Form.Inkman, Player.GetCurrentForm());
        Run("wait 10");
        GameObject bounceMan = Find("Player/BounceMan");
        Assert.True(bounceMan.activeSelf);
        Assert.False(Find("Player/InkMan").activeSelf);
        Assert.True(Find("Canvas/SlamButton").activeSelf);
        Assert.False(Find("Canvas/JumpButton").activeSelf);
        Assert.True(bounceMan.GetComponent<PlayerMovement>().canSlam);
        // BounceMan appears at InkMan's x, and 30 frames later the camera size is 7.5.
        Assert.Equal(Find("Player/InkMan").transform.position.x, bounceMan.transform.position.x);
        Run("wait 30");
        Assert.Equal(7.5f, Camera.main.orthographicSize, 1);

        Run("call InputManager.OnCyclePlayerForms", "wait 35");
        Assert.Equal(PlayerController.Form.Inkman, Player.GetCurrentForm());
        // The trigger at x 64 switches InkMan to BounceMan.
        Run("move InkMan 64 0.5", "wait 35");
        Assert.Equal(PlayerController.Form.Bounceman, Player.GetCurrentForm());
    }

    [Fact]
    public void CollectedColoursCycleWithoutWhiteThenFadeBack()
    {
        Load();
        GameObject inkMan = Find("Player/InkMan");
        // With no colours collected, the key leaves the player white and the cycle button hidden.
        Run("LeftControl", "wait 20");
        Assert.Equal(Color.white, Player.GetCurrentColor());
        Assert.False(Find("Canvas/CycleColorsButton").activeSelf);

        // Red is taken twice, blue after it.
        Run("move InkMan 4 0.5", "wait 2", "move InkMan 2 0.5", "wait 2", "move InkMan 4 0.5", "wait 2", "move InkMan 6 0.5", "wait 2");
        Assert.True(Find("Canvas/CycleColorsButton").activeSelf);
        Run("LeftControl", "wait 20");
        // A switch recolours the sprite, slam particles and trail, and puts the form on that
        // colour's layer.
        Assert.Equal(Color.red, inkMan.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.red, Find("Player/BounceMan/SlamEffect").GetComponent<ParticleSystem>().main.startColor);
        Assert.Equal(Color.red, inkMan.GetComponentInChildren<TrailRenderer>().startColor);
        Assert.Equal(LayerMask.NameToLayer("Red"), inkMan.layer);
        // The presses go red, blue, red, blue, so the second red is not a separate entry;
        // otherwise the fourth press would give red.
        Run("LeftControl", "wait 20", "LeftControl", "wait 20");
        Assert.Equal(Color.red, Player.GetCurrentColor());
        Run("LeftControl", "wait 20");
        Assert.Equal(Color.blue, inkMan.GetComponent<SpriteRenderer>().color);
        Assert.Equal(LayerMask.NameToLayer("Blue"), inkMan.layer);

        // Two quick presses leave one fade, which a later press replaces.
        Run("LeftControl", "LeftControl", "wait 300", "LeftControl", "wait 470");
        // 770 frames after the quick presses the player is still red, so their fade has stopped.
        // The replacing fade returns the player to white, on the White layer, within 330 more
        // frames.
        Assert.Equal(Color.red, Player.GetCurrentColor());
        Run("wait 330");
        Assert.Equal(Color.white, Player.GetCurrentColor());
        Assert.Equal(Color.white, inkMan.GetComponent<SpriteRenderer>().color);
        Assert.Equal(LayerMask.NameToLayer("White"), inkMan.layer);
    }
}
