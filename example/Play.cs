// The start, the host's part: builds the scene in code, as engine scenes are not written, and plays
// the commands read from standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Play
{
    /// <summary>
    /// Command returns this text for any line it does not accept, and in that case no frame runs.
    /// </summary>
    const string Commands = "commands: left N, right N, wait N (hold that input for N frames), jump (up arrow for one frame)";

    /// <summary>
    /// Builds the scene, then plays one command per input line and prints the state after each,
    /// until input ends.
    /// </summary>
    static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Command(line));
    }

    /// <summary>Builds the scene once; returns the player.</summary>
    public static GameObject Build()
    {
        // Reset empties the scene, the Resources folders, the input and the clock. Because of
        // this, calling Build again, as one test does, replaces the old scene instead of adding a
        // second player.
        Engine.Reset();
        // The floor spans y = -1 to 0. The walls are centered at x = ±3.5 and are 1 wide, so their
        // inner faces are at ±3.
        Box(Place(new GameObject("Floor") { tag = "Floor" }, 0f, -0.5f), 20f, 1f, false);
        Box(Place(new GameObject("Wall"), -3.5f, 5f), 1f, 10f, false);
        Box(Place(new GameObject("Wall"), 3.5f, 5f), 1f, 10f, false);

        // The player's center is at 0.5 and its box is 1 tall, so it starts resting on the floor
        // top at y = 0.
        var player = Place(new GameObject("Player") { tag = "Player" }, 0f, 0.5f);
        player.AddComponent<Rigidbody2D>();
        Box(player, 1f, 1f, false);
        var controller = player.AddComponent<PlayerController>();
        controller.speed = 50f;
        controller.maxSpeed = 5f;
        controller.jumpSpeed = 400f;
        player.AddComponent<CheckCrush>();

        // The feet span y = -0.15 to -0.05, so they overlap the floor while the player stands. The
        // head spans 1.05 to 1.15, just above the player's top at 1.
        var feet = Box(Child(player, "Feet", -0.6f), 0.8f, 0.1f, true);
        feet.AddComponent<SendFeet>();
        feet.AddComponent<CheckGrounded>();
        Box(Child(player, "Head", 0.6f), 0.8f, 0.1f, true).AddComponent<SendHead>();
        var spawner = Child(player, "Spawner", 0f).AddComponent<SpawningSource>();
        spawner.dropRate = 2f;
        spawner.deltaTimer = 10f;

        controller.scoreText = new GameObject("Score").AddComponent<Text>();
        controller.gameOver = new GameObject("Game Over").AddComponent<Text>();
        controller.gameOver.text = "Game Over";
        // The Game Over text starts at alpha 0. Command shows it only once that alpha rises above
        // 0.
        controller.gameOver.gameObject.AddComponent<CanvasRenderer>().SetColor(new Color(1f, 1f, 1f, 0f));
        controller.screenFader = new GameObject("Fader").AddComponent<Image>();

        // Each Block is taken out of the scene and kept only as a prefab. The tests tell the two
        // NewFall prefabs apart from the FallBehavior one by component.
        Block(0.5f).AddComponent<NewFall>();
        Block(1f).AddComponent<NewFall>();
        Block(0.5f).AddComponent<FallBehavior>();
        return player;
    }

    /// <summary>Plays one command line and tells the state after it.</summary>
    public static string Command(string line)
    {
        // A jump always runs one frame. TryParse sets the frame count for the other commands. A
        // count of 0 or less runs no frames and only reports the state.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        if (!(words.Length == 1 && words[0] == "jump"
              || words.Length == 2 && new[] { "left", "right", "wait" }.Contains(words[0])
                 && int.TryParse(words[1], out frames)))
            return Commands;
        // The same horizontal input is held for every frame. Both wait and jump set it to 0.
        Input.horizontal = words[0] == "left" ? -1f : words[0] == "right" ? 1f : 0f;
        for (int i = 0; i < frames; i++)
        {
            // The key is set before each frame and cleared after it, so GetKeyDown is true for
            // that one frame only.
            if (words[0] == "jump") Input.keysDown.Add(KeyCode.UpArrow);
            Engine.Frame();
            Input.keysDown.Clear();
        }
        // The player is looked up by tag, so the state comes from whichever scene the latest Build
        // made.
        var player = Engine.objects.First(o => o.CompareTag("Player"));
        var controller = player.GetComponent<PlayerController>();
        var shown = controller.gameOver.GetComponent<CanvasRenderer>().GetColor().a > 0f ? " " + controller.gameOver.text : "";
        // Invariant formatting always gives a '.' decimal point, as in "t=12.70 player=(0.00,
        // 0.50) blocks=0 Score: 2".
        return FormattableString.Invariant(
            $"t={Time.time:F2} player=({player.transform.position.x:F2}, {player.transform.position.y:F2}) blocks={Engine.objects.Count(o => o.CompareTag("Block"))} {controller.scoreText.text}{shown}");
    }

    static GameObject Place(GameObject obj, float x, float y)
    {
        obj.transform.position = new Vector3(x, y, 0f);
        return obj;
    }

    static GameObject Child(GameObject parent, string name, float y)
    {
        var child = new GameObject(name);
        // The parent has to be set before Place runs. Transform stores the offset from the parent
        // at the moment the position is set; setting the parent afterwards would add the parent's
        // position a second time.
        child.transform.parent = parent.transform;
        return Place(child, parent.transform.position.x, parent.transform.position.y + y);
    }

    static GameObject Box(GameObject obj, float width, float height, bool trigger)
    {
        var box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return obj;
    }

    /// <summary>A blank block prefab under Resources "Prefabs".</summary>
    static GameObject Block(float width)
    {
        // Blocks are 0.5 tall triggers. Gravity scale 0 means gravity does not pull them, so any
        // fall comes from their own scripts.
        var block = Box(new GameObject("Block") { tag = "Block" }, width, 0.5f, true);
        block.AddComponent<Rigidbody2D>().gravityScale = 0f;
        Resources.Add("Prefabs", block);
        return block;
    }
}
