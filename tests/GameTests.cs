/*
 * Runs the game's scripts on the stub engine and checks them. Each test builds a new scene and
 * drives it with the same text lines the console host reads: a number sets how many seconds the
 * line is held, name=value sets an axis, a KeyCode name presses that key on the first frame only,
 * and any other word holds a button. The tests then check canvases, the camera, overlay alphas,
 * scene membership and the debug boxes. Timing rests on the stub's fixed 0.02 s frame, so one
 * second of a line is 50 frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

//One class, so that the tests that share the engine's static state run one after another
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs again before every test and
    /// Engine.Reset clears the static scene, input and quit flag that the last test left behind.
    /// </summary>
    GameWorld world = Program.BuildScene();

    Transform Player => world.player.transform;
    float CameraSize => world.mainCamera.GetComponent<Camera>().orthographicSize;

    //Starts a run and waits out the spawn animation
    void StartGame()
    {
        Program.Play("R");
        // 1.1 seconds is 55 frames, past the 50 frames of the stub animator's default one-second
        // clipLength.
        Program.Play("1.1");
    }

    /// <summary>
    /// Wave prefabs are built inactive, and Instantiate activates its copy, so only a spawned wave
    /// counts here. Single throws if none or more than one is active.
    /// </summary>
    GameObject CurrentWave() => Engine.scene.Single(o => o.active && o.GetComponent<WaveScript>() != null);

    //Puts the player on a collectible of the current wave and plays a frame
    PickUpScript PickUp(int index)
    {
        // Destroy removes a collected pickup from its wave's children, so index 0 is always the
        // first pickup still left.
        PickUpScript pickup = CurrentWave().GetComponentsInChildren<PickUpScript>()[index];
        // Teleporting the player is enough: the next frame's Physics pass sees the new overlap and
        // sends the trigger enter.
        Player.position = pickup.gameObject.transform.position;
        Program.Play("");
        return pickup;
    }

    void GoTo(float x, float y, string line)
    {
        Player.position = new Vector3(x, y, 0f);
        Program.Play(line);
    }

    //A number that a debug box shows
    float Box(string label) => float.Parse(Engine.boxes.Single(b => b.StartsWith(label)).Split('\n')[1]);

    [Fact]
    public void StartingTurnsOnTheGameAndControlAfterTheSpawnAnimation()
    {
        Program.Play("R");
        Assert.True(world.gameCanvas.active);
        Assert.False(world.startCanvas.active);
        Assert.False(world.player.GetComponent<PlayerControl>().enabled);
        Program.Play("1.1");
        Assert.True(world.player.GetComponent<PlayerControl>().enabled);
    }

    [Fact]
    public void MovingGoesAtPlayerSpeedSprintAtRunSpeedAndHalfInTheVoid()
    {
        StartGame();
        // Physics moves bodies before Update runs, so a velocity set in the last held frame takes
        // effect only in the extra empty frame. The 50 moving frames at 0.02 s make one second, so
        // 5 units means 5 per second.
        Program.Play("Horizontal=1 1");
        Program.Play("");
        Assert.Equal(5f, Player.position.x, 2);
        // From x = 5 to x = -5 is 10 units in the same one second.
        Program.Play("Horizontal=-1 Sprint 1");
        Program.Play("");
        Assert.Equal(-5f, Player.position.x, 2);
        // x = 10 is the centre of the black void box, so this second is spent inside it.
        GoTo(10f, 0f, "Vertical=1 1");
        Program.Play("");
        Assert.Equal(2.5f, Player.position.y, 2);
    }

    [Fact]
    public void AWaveSpawnsAndAfterItsLastDropOffANewOneIsUp()
    {
        Assert.DoesNotContain(Engine.scene, o => o.active && o.GetComponent<WaveScript>() != null);
        StartGame();
        GameObject wave = CurrentWave();
        PickUpScript[] pickups = wave.GetComponentsInChildren<PickUpScript>();
        Assert.All(pickups, p => Assert.Same(world.gameObject, p.gameWorld));
        // Pickups are taken one at a time, each carried back to the origin, inside the safe zone,
        // before the next is taken.
        for (int i = 0; i < pickups.Length; i++)
        {
            PickUp(0);
            GoTo(0f, 0f, "");
        }
        Assert.DoesNotContain(wave, Engine.scene);
        Assert.NotSame(wave, CurrentWave());
        Program.Play("");
        Assert.Equal(CurrentWave().GetComponent<WaveScript>().numOfCollectiblesInWave, CurrentWave().GetComponent<WaveScript>().GetRemainCollectibles());
    }

    [Fact]
    public void PickingUpHoldsTheCollectibleAndLeavesASecondAlone()
    {
        StartGame();
        PickUpScript first = PickUp(0);
        Assert.True(world.holdingCollectible.active);
        Assert.DoesNotContain(first.gameObject, Engine.scene);
        PickUpScript second = PickUp(0);
        Assert.Contains(second.gameObject, Engine.scene);
        Assert.True(world.GetIsHoldingItem());
    }

    [Fact]
    public void DroppingOffInTheSafeZoneCountsOneAndRestoresMaxHealth()
    {
        StartGame();
        WaveScript wave = CurrentWave().GetComponent<WaveScript>();
        PickUp(0);
        // The pickup sits at y = 5, and overlap with the safe zone needs |dy| < (1 + 6) / 2 = 3.5,
        // so these 2 seconds (100 frames) are spent outside it.
        Program.Play("2");
        Assert.True(world.maxPlayerHealth < 95f);
        GoTo(0f, 0f, "");
        Assert.False(world.holdingCollectible.active);
        Assert.Equal(wave.numOfCollectiblesInWave - 1, wave.GetRemainCollectibles());
        Assert.True(world.maxPlayerHealth > 99.9f);
    }

    [Fact]
    public void HealthAndDarknessFallOutsideAndRecoverInside()
    {
        StartGame();
        Program.Play("Space");
        // (5, -5) is 5 units from both the origin and x = 10, beyond the 3.5 overlap range of both
        // zone boxes.
        GoTo(5f, -5f, "2");
        float outside = Box("Current Health");
        Assert.Equal(8f, CameraSize);
        Assert.True(world.darknessImage.color.a > 0.15f);
        GoTo(10f, 0f, "1");
        Assert.InRange(outside - Box("Current Health"), 19f, 21f);
        GoTo(0f, 0f, "2");
        Assert.Equal(5f, CameraSize);
        // Health after the void is about outside - 20, so this range checks that about 10 came
        // back over the 2 seconds inside.
        Assert.InRange(Box("Current Health") - outside + 20f, 9f, 11f);
    }

    [Fact]
    public void HealthRegeneratesOnlyUpToTheFallingMaxHealth()
    {
        StartGame();
        Program.Play("Space 5");
        // 100 - 3 * 5.1 = 84.7; with precision 0 both values are rounded to whole numbers, so the
        // max health must round to 85.
        Assert.Equal(100f - 3 * 5.1f, world.maxPlayerHealth, 0);
        Assert.True(Box("Current Health") <= world.maxPlayerHealth);
    }

    [Fact]
    public void DeathShowsTheTimeLastedAndKeepsTheBestOfTwoRuns()
    {
        StartGame();
        // 11 seconds is 550 frames, moving down and away from both zones, long enough to die.
        GoTo(5f, -5f, "Vertical=-1 11");
        Assert.True(world.deathCanvas.active);
        Assert.False(world.player.GetComponent<PlayerControl>().enabled);
        Assert.Equal(0f, world.player.GetComponent<Rigidbody2D>().velocity.y);
        // lifeTxt is expected as "You Lasted: <time>\n\nHigh Score: <time>", so the first line
        // minus its prefix is the time lasted.
        string first = world.lifeTxt.text.Split('\n')[0].Substring("You Lasted: ".Length);
        Assert.Equal("You Lasted: " + first + "\n\nHigh Score: " + first, world.lifeTxt.text);
        StartGame();
        GoTo(10f, 0f, "6");
        Assert.NotEqual(first, world.lifeTxt.text.Split('\n')[0].Substring("You Lasted: ".Length));
        Assert.EndsWith("High Score: " + first, world.lifeTxt.text);
    }

    [Fact]
    public void RestartingPutsThePlayerBackAndPlayGoesOn()
    {
        StartGame();
        GoTo(10f, 0f, "6");
        Program.Play("R");
        Assert.Equal(new Vector3(0f, 0f, 0f), Player.position);
        Assert.Equal(5f, CameraSize);
        Assert.Equal(0f, world.darknessImage.color.a);
        Assert.Equal(0f, world.blacknessImage.color.a);
        Assert.False(world.deathCanvas.active);
        Program.Play("1.1");
        Assert.True(world.player.GetComponent<PlayerControl>().enabled);
        Assert.False(world.GetIsPlayerInVoid());
        GoTo(5f, -5f, "1");
        Assert.True(world.darknessImage.color.a > 0f);
    }

    [Fact]
    public void ControlsToggleOnTheStartAndDeathScreensOnly()
    {
        Program.Play("E");
        Assert.True(world.controlCanvas.active);
        Program.Play("E");
        Assert.False(world.controlCanvas.active);
        StartGame();
        Program.Play("E");
        Assert.False(world.controlCanvas.active);
        GoTo(10f, 0f, "6");
        // E is pressed only after the 6 seconds in the void, once the death canvas is up.
        Program.Play("E");
        Assert.True(world.controlCanvas.active);
    }

    [Fact]
    public void SpaceShowsAndHidesTheDebugBoxes()
    {
        Program.Play("Space");
        Assert.Contains("PRESS R TO START GAME.", Engine.boxes);
        // Engine.Frame clears the boxes before OnGUI each frame, so once they are hidden none are
        // left.
        Program.Play("Space");
        Assert.Empty(Engine.boxes);
    }

    [Fact]
    public void EscapeLogsAndQuits()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Program.Play("Escape");
        // The console is put back before the asserts so that a failing assert does not leave the
        // output redirected.
        Console.SetOut(console);
        Assert.Contains("Player Quit.", output.ToString());
        Assert.True(Application.quit);
    }
}
