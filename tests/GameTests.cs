using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class: the engine's state is shared.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts from a freshly reset scene
    /// with one player.
    /// </summary>
    readonly GameObject player = Play.Build();
    PlayerController Controller => player.GetComponent<PlayerController>();
    Rigidbody2D Body => player.GetComponent<Rigidbody2D>();

    static T Find<T>() => Engine.All<T>()[0];

    /// <summary>
    /// Copies the first prefab in the Resources "Prefabs" folder that has a component of type T,
    /// then moves the copy. Instantiate keeps the prefab's own position, so the move has to come
    /// after the copy.
    /// </summary>
    static GameObject Drop<T>(float x, float y)
    {
        var block = GameObject.Instantiate(Resources.LoadAll<GameObject>("Prefabs").First(p => p.GetComponent<T>() != null));
        block.transform.position = new Vector3(x, y, 0f);
        return block;
    }

    [Fact]
    public void RunMovesWithinMaxSpeedUntilAWall()
    {
        // Ten frames of 0.02 s is 0.2 s of running. By then the test expects the speed to be held
        // at maxSpeed, 5.
        Play.Command("right 10");
        Assert.True(player.transform.position.x > 0.5f);
        Assert.Equal(Controller.maxSpeed, Body.velocity.x, 3);
        Play.Command("right 100");
        // The right wall's inner face is at 3.5 - 0.5 = 3, and the player is 1 wide, so its center
        // stops at 3 - 0.5 = 2.5.
        Assert.Equal(2.5f, player.transform.position.x, 3);
        float x = player.transform.position.x;
        Play.Command("left 10");
        Assert.True(player.transform.position.x < x);
    }

    [Fact]
    public void JumpLiftsFromTheGroundOnly()
    {
        // Waiting a few frames first lets the feet trigger register the floor before the jump.
        Play.Command("wait 5");
        Play.Command("jump");
        Play.Command("wait 20");
        Assert.True(player.transform.position.y > 2.5f);
        float rising = Body.velocity.y;
        // A second jump in mid-air adds nothing. The vertical speed only drops, losing 9.81 × 0.02
        // on each physics step.
        Play.Command("jump");
        Play.Command("wait 1");
        Assert.True(Body.velocity.y < rising);

        // A press on a frame with no physics step still jumps on the next step.
        Play.Command("wait 100");
        Input.keysDown.Add(KeyCode.UpArrow);
        // 0.01 s is below the 0.019 s threshold, so this frame runs Update but no physics step.
        // The next frame's step must still carry out the jump.
        Engine.Frame(0.01f);
        Input.keysDown.Clear();
        Play.Command("wait 1");
        Assert.True(Body.velocity.y > 0f);
    }

    [Fact]
    public void ScoreCountsOnePerFiveSeconds()
    {
        Find<SpawningSource>().dropRate = 100f;
        // 635 frames × 0.02 s = 12.70 s, and 12.7 / 5 rounded down gives Score: 2. A dropRate of
        // 100 keeps any block from spawning in that time.
        Assert.Equal("t=12.70 player=(0.00, 0.50) blocks=0 Score: 2", Play.Command("wait 635"));
    }

    [Fact]
    public void SpawnerDropsAboveThePlayerWithinBoundsAndSpeedsUp()
    {
        var spawner = Find<SpawningSource>();
        Play.Command("right 1");
        Assert.Equal(1.7f, spawner.dropRate, 3);
        // After 100 frames, at 2.00 s, the player is held at the wall at x = 2.5. The first block
        // appears on frame 101 at x = 2, which is inside the walls, and 6 units above the player.
        Assert.Contains("t=2.00 player=(2.50, 0.50) blocks=0", Play.Command("right 99"));
        Assert.Contains("t=2.02 player=(2.50, 0.50) blocks=1", Play.Command("right 1"));
        var block = Engine.objects.Single(o => o.CompareTag("Block"));
        Assert.Equal(2f, block.transform.position.x);
        Assert.Equal(player.transform.position.y + 6f, block.transform.position.y, 3);
        Play.Command("wait 500");
        // The rate falls from 2 to 1.1 and then holds there, as the later check shows.
        Assert.Equal(1.1f, spawner.dropRate, 3);
        Play.Command("wait 300");
        Assert.Equal(1.1f, spawner.dropRate, 3);
    }

    [Fact]
    public void NewFallLandsFadesAndStacks()
    {
        var block = Drop<NewFall>(-2f, 1f);
        Play.Command("wait 10");
        // A block dropped at y = 1 sinks only 0.1 in 10 frames. Resting on the floor, it sits half
        // its 0.5 height above the floor top at 0, near 0.25.
        Assert.Equal(0.9f, block.transform.position.y, 2);
        Play.Command("wait 80");
        Assert.Equal(0.24f, block.transform.position.y, 2);
        Play.Command("wait 40");
        Assert.Contains(block, Engine.objects);
        Play.Command("wait 20");
        Assert.DoesNotContain(block, Engine.objects);

        // Two blocks dropped at the same x must end up stacked, one block height (0.5) apart.
        var below = Drop<NewFall>(-2f, 0.25f);
        var above = Drop<NewFall>(-2f, 0.8f);
        Play.Command("wait 40");
        Assert.Equal(0.5f, above.transform.position.y - below.transform.position.y, 1);
    }

    [Fact]
    public void FallBehaviorSpeedsUpAndStopsOnTheFloor()
    {
        var block = Drop<FallBehavior>(-2f, 0.5f);
        var body = block.GetComponent<Rigidbody2D>();
        Play.Command("wait 10");
        float speed = body.velocity.y;
        Play.Command("wait 10");
        Assert.True(body.velocity.y < speed);
        Play.Command("wait 80");
        // The floor's push-out sets the vertical velocity to 0. Nothing else moves this block, so
        // the whole velocity is zero.
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.Equal(0.25f, block.transform.position.y, 1);
    }

    [Fact]
    public void CrushEndsTheGameOnlyWithFeetOnTheGround()
    {
        Play.Command("wait 5");
        Play.Command("jump");
        Play.Command("wait 5");
        // The player is mid-jump, so a block placed 0.75 above it reaches the head while the feet
        // are off the ground.
        Drop<NewFall>(player.transform.position.x, player.transform.position.y + 0.75f);
        Play.Command("wait 2");
        Assert.True(Controller.headCol);
        Assert.False(Controller.shouldDestroy);

        // The feet touch the floor and a block, and still count once the block has gone.
        Play.Build();
        Drop<NewFall>(0f, -0.1f);
        Play.Command("wait 60");
        Drop<NewFall>(0f, 1.5f);
        Assert.Contains("Score: 0 Game Over", Play.Command("wait 20"));
        // Game over raises the fader to alpha 1, and it stays there through the next 300 frames.
        Assert.Equal(1f, Find<Image>().alpha);
        Assert.Contains("Score: 0 Game Over", Play.Command("wait 300"));
    }

    [Fact]
    public void WrongCommandListsTheCommands()
    {
        // "fly" is not a command, so no frame runs and the clock stays at 0.
        Assert.StartsWith("commands:", Play.Command("fly 3"));
        Assert.Equal(0f, Time.time);
    }
}
