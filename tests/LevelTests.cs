/*
 * Drives Level 1 through the host's text commands and checks its level objects: coloured enemies
 * and walls, the spring, push block, hazard, geysers, patrolling enemy, door switch, teleport,
 * coins and secret. Each test loads the scene, usually places InkMan with a move command, then
 * advances frames with wait or held-key commands. It then reads components found by hierarchy
 * path, or the status string a command returns. The frame counts and positions are tuned to this
 * scene's layout and timings, so moving an object or changing a duration in the scene shifts these
 * numbers.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Collects red at x 4 and switches to it with LeftControl. The 20-frame wait matches every
    /// colour switch in these tests, and the player then stays red until the colour fades.
    /// </summary>
    static void TakeRed()
    {
        Run("move InkMan 4 0.5", "wait 2", "LeftControl", "wait 20");
    }

    [Fact]
    public void EnemyOfThePlayersColourBecomesAPlatform()
    {
        Load();
        GameObject enemy = Find("RedEnemy");
        Assert.True(enemy.GetComponent<BoxCollider2D>().enabled);
        TakeRed();
        Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Find("RedEnemy/PlatformCollider").GetComponent<BoxCollider2D>().enabled);
        // After 760 frames the player's red has faded, so the enemy is solid again and its
        // platform collider is off.
        Run("wait 760");
        Assert.True(enemy.GetComponent<BoxCollider2D>().enabled);
        Assert.False(Find("RedEnemy/PlatformCollider").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void WallOfThePlayersColourIsPassableAndFaded()
    {
        Load();
        // While white, 40 frames walking right from x 7 stop short of 8.6, so the wall blocks the
        // player.
        Run("move InkMan 7 0.5", "RightArrow 40");
        Assert.True(Movement.transform.position.x < 8.6f);
        TakeRed();
        // Alpha 0.5 is the faded look, and the wall's collider reports False for a red player.
        Assert.Contains("sprite=RGBA(1.000, 0.000, 0.000, 0.500) shown=True flipX=False colliders=RedWall:False", Run("show RedWall"));
        Run("move InkMan 7 0.5", "RightArrow 40");
        Assert.True(Movement.transform.position.x > 9.5f);
    }

    [Fact]
    public void SpringBoostsOnlyAPlayerOfItsColourLandingOnTop()
    {
        Load();
        // A white player dropped from y 2 comes to rest at y 1 on top of the spring with no boost.
        Run("move InkMan 17 2", "wait 60");
        Assert.Equal(1f, Movement.transform.position.y, 2);
        TakeRed();
        Run("move InkMan 17 2");
        // The peak upward speed over 60 frames is kept, since gravity slows the player again after
        // the boost.
        float highest = 0;
        for (int frame = 0; frame < 60; frame++)
        {
            Run("wait 1");
            highest = System.Math.Max(highest, Body.velocity.y);
        }
        Assert.InRange(highest, 14f, 15f);
    }

    [Fact]
    public void PushBlockKnocksAWhitePlayerAway()
    {
        Load();
        // Three frames walking right from 19.9 reach the block, and one more frame lets the
        // knockback apply.
        Run("move InkMan 19.9 0.5", "RightArrow 3", "wait 1");
        Assert.True(Body.velocity.x < -5f);
        Assert.False(PlayerMovement.isMovementEnabled);
        ParticleSystem particles = Find("PushBlock/PushParticles").GetComponent<ParticleSystem>();
        Assert.True(particles.isPlaying);
        // A z angle between 90 and 270 degrees turns the emitter's x axis leftward, toward the
        // side the player came from.
        Assert.InRange(particles.transform.eulerAngles.z, 90f, 270f);
        Assert.NotNull(GameObject.Find("PushBackSound(Clone)"));
        // 40 frames later the knockback is over: control returns, the particles stop and the sound
        // clone is gone.
        Run("wait 40");
        Assert.True(PlayerMovement.isMovementEnabled);
        Assert.False(particles.isPlaying);
        Assert.Null(GameObject.Find("PushBackSound(Clone)"));

        // A Player-tagged collider on a child of the form knocks the form away too.
        GameObject feet = new GameObject("Feet");
        feet.tag = "Player";
        feet.transform.SetParent(Movement.transform);
        // The child trigger sits 1.5 units ahead of the form, so with the form at x 18.9 the child
        // is at x 20.4.
        feet.transform.localPosition = new Vector3(1.5f, 0, 0);
        feet.AddComponent<BoxCollider2D>().isTrigger = true;
        Run("move InkMan 18.9 0.5", "wait 2");
        Assert.True(Body.velocity.x < -5f);
        Assert.False(PlayerMovement.isMovementEnabled);
    }

    [Fact]
    public void PushBlockSparesAPlayerOfItsColourAndADeadOne()
    {
        Load();
        // Red is taken at 4 and blue at 6. The two presses step red, then blue, leaving the player
        // the block's colour, so walking into it keeps the walking speed of 5 and control.
        Run("move InkMan 4 0.5", "wait 2", "move InkMan 6 0.5", "wait 2", "LeftControl", "wait 20", "LeftControl", "wait 20");
        Run("move InkMan 19.9 0.5", "RightArrow 3", "wait 1");
        Assert.Equal(5f, Body.velocity.x);
        Assert.True(PlayerMovement.isMovementEnabled);

        // After 760 frames the colour has faded back to white, so only being dead keeps the next
        // contact from knocking the player away.
        Run("wait 760", "move InkMan 19.9 0.5", "wait 1");
        Movement.Die();
        Run("move InkMan 20.5 0.5", "wait 2");
        Assert.True(PlayerMovement.isMovementEnabled);
        Assert.Null(GameObject.Find("PushBackSound(Clone)"));
    }

    [Fact]
    public void HazardKillsOnceAndRespawnsAtTheLastRespawnPoint()
    {
        Load();
        // Stopping at x 24 first makes it the last respawn point, and three frames right from 25.4
        // reach the hazard.
        Run("move InkMan 24 0.5", "wait 2", "move InkMan 25.4 0.5", "RightArrow 3");
        Assert.True(Movement.IsDead());
        Assert.Single(Engine.Objects, o => o.name == "DeathSound(Clone)");
        // Walking on for 60 frames while dead adds no second death sound.
        Run("RightArrow 60");
        Assert.Single(Engine.Objects, o => o.name == "DeathSound(Clone)");
        // After 70 more frames the player is alive again at x 24 and the sound clone has been
        // removed.
        Run("wait 70");
        Assert.False(Movement.IsDead());
        Assert.Equal(24f, Movement.transform.position.x, 1);
        Assert.Null(GameObject.Find("DeathSound(Clone)"));
    }

    [Fact]
    public void GeysersAlternate()
    {
        Load();
        // After 130 frames the TimedGeyser is off with its collider disabled, and after 250 frames
        // it is on with its collider enabled.
        Run("wait 130");
        Assert.Contains("shown=False flipX=False colliders=TimedGeyser:False", Run("show TimedGeyser"));
        Run("wait 120");
        Assert.Contains("shown=True flipX=False colliders=TimedGeyser:True", Run("show TimedGeyser"));

        Assert.True(Find("Geyser1").activeSelf);
        Assert.False(Find("Geyser2").activeSelf);
        // The enemy reaches the button at about 2 s and again at about 6 s.
        Run("wait 150");
        // After 400 frames in all, the two geysers have swapped.
        Assert.False(Find("Geyser1").activeSelf);
        Assert.True(Find("Geyser2").activeSelf);
    }

    [Fact]
    public void EnemyPatrolsBetweenItsPointsAndFlips()
    {
        Load();
        GameObject enemy = Find("RedEnemy");
        // The enemy moves right first: x 37 after 60 frames, then 38.5 to 39.1 and unflipped after
        // 120. After 250 it is back near 35 and flipped.
        Run("wait 60");
        Assert.Equal(37f, enemy.transform.position.x, 1);
        Run("wait 60");
        Assert.False(enemy.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(enemy.transform.position.x, 38.5f, 39.1f);
        Run("wait 130");
        Assert.True(enemy.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(enemy.transform.position.x, 34.9f, 35.5f);
    }

    [Fact]
    public void DoorSwitchHidesTheDoorUntilTheDelayAfterContact()
    {
        Load();
        // Touching the switch at x 47 hides the door, and it stays hidden 150 frames after the
        // player leaves.
        Run("move InkMan 47 1.2", "wait 20");
        Assert.False(Find("Door").activeSelf);
        Run("move InkMan 44 0.5", "wait 150");
        Assert.False(Find("Door").activeSelf);
        // Touching it again before the delay runs out keeps the door hidden.
        Run("move InkMan 47 1.2", "wait 60");
        Assert.False(Find("Door").activeSelf);
        Run("move InkMan 45 0.5", "wait 150");
        Assert.False(Find("Door").activeSelf);
        // The door returns between 150 and 190 frames after the second contact ends. Had the delay
        // run from the first contact, the door would already have shown before that.
        Run("wait 40");
        Assert.True(Find("Door").activeSelf);
    }

    [Fact]
    public void TeleportMovesThePlayerToItsTarget()
    {
        Load();
        // Two frames walking right from 52 enter the trigger and land the player near x 58.
        Run("move InkMan 52 0.5", "RightArrow 2");
        Assert.InRange(Movement.transform.position.x, 58f, 58.2f);

        // The Exit type teleports on leaving, not on entering.
        typeof(TeleportTrigger).GetField("type", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(Find("Teleport").GetComponent<TeleportTrigger>(), TeleportTrigger.TriggerType.Exit);
        // With the Exit type, entering at 52 leaves the player where it stands.
        Run("move InkMan 52 0.5", "wait 2");
        Assert.InRange(Movement.transform.position.x, 52f, 52.2f);
        // Moving to 50 leaves the trigger, and only then does the player jump to 58.
        Run("move InkMan 50 0.5", "wait 2");
        Assert.Equal(58f, Movement.transform.position.x, 1);
    }

    [Fact]
    public void CoinsAreCountedAndRemovedWithTheirSound()
    {
        Load();
        // One frame at x 12 collects one of the level's two coins, which the status reports as
        // coins=1/2.
        string status = Run("move InkMan 12 0.5", "wait 1");
        Assert.Contains("coins=1/2", status);
        Assert.Null(GameObject.Find("Coin1"));
        Assert.NotNull(GameObject.Find("CoinSound(Clone)"));
        // The coin's sound clone is removed within 60 frames.
        Run("wait 60");
        Assert.Null(GameObject.Find("CoinSound(Clone)"));
    }

    [Fact]
    public void SecretPausesAndShowsItsTextUntilClosed()
    {
        Load();
        // The secret at 60.5 pauses time, counts 1 of 1 secrets and opens its panel.
        string status = Run("move InkMan 60.5 0.5", "RightArrow 2");
        Assert.Contains("timeScale=0", status);
        Assert.Contains("secrets=1/1", status);
        Assert.Contains("panels=StorySecretsPanel", status);
        Assert.Equal("A secret page of the painter's diary.", Find("Canvas/StorySecretsPanel/Scroll View/Viewport/Content/StorySecretsText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(Vector2.zero, Body.velocity);
        // With time stopped the body stays still, and 20 frames of RightArrow leave x at 60.5.
        Run("RightArrow 20");
        Assert.Equal(60.5f, Movement.transform.position.x, 1);

        // Closing the panel restores time, and the same key then moves the player past 61.
        status = Run("call InputManager.OnCloseSecretsPanel", "RightArrow 20");
        Assert.Contains("timeScale=1", status);
        Assert.Contains("panels=none", status);
        Assert.True(Movement.transform.position.x > 61f);
    }
}
