//The start: does the host's part for the game's scripts. It builds in code the scene that
//Unity's scene file would hold, plays the lines typed on standard input and prints the screen
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        GameWorld world = BuildScene();
        string line;
        // Input ends on a null line, and Escape sets Application.quit, so either one stops the
        // loop.
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Print(world);
        }
    }

    //Builds a new scene, every public field that the scripts read set as in Unity's inspector
    public static GameWorld BuildScene()
    {
        // The engine's scene and input are static, so each new scene has to clear what an earlier
        // one left behind.
        Engine.Reset();
        GameWorld world = new GameObject("Game World").AddComponent<GameWorld>();

        //Camera and sounds (blank placeholders)
        world.mainCamera = new GameObject("Main Camera");
        world.mainCamera.AddComponent<Camera>().orthographicSize = 5f;
        world.playerSFXSource = world.mainCamera.AddComponent<AudioSource>();
        world.pickUpSFX = new AudioClip { name = "pick up" };
        world.dropOffSFX = new AudioClip { name = "drop off" };
        world.deathSFX = new AudioClip { name = "death" };
        world.newWaveSFX = new AudioClip { name = "new wave" };

        //Player with its held collectible sprite
        world.player = Box("Player", 0f, 0f, 1f, null);
        world.player.tag = "Player";
        world.player.AddComponent<Rigidbody2D>();
        world.player.AddComponent<Animator>().defaultState = "PlayerAnimation";
        world.player.AddComponent<PlayerControl>().gameWorld = world.gameObject;
        world.holdingCollectible = Child("Holding Collectible", world.player);
        world.holdingCollectible.transform.localPosition = new Vector3(0f, 1f, 0f);

        //Safe zone around the origin and the black void beside it
        Box("Safe Zone", 0f, 0f, 6f, null).AddComponent<SafeZoneScript>().gameWorld = world.gameObject;
        Box("Black Void", 10f, 0f, 6f, null).AddComponent<BlackVoidScript>().gameWorld = world.gameObject;

        //Wave prefabs: pickups at each pair of coordinates
        world.pickupSpawnWaves = new GameObject[] { Wave(0f, 5f, 0f, 7f), Wave(0f, 5f, 0f, 7f, -6f, 0f) };

        //Canvases, overlays and the life text
        world.startCanvas = new GameObject("Start Canvas");
        world.gameCanvas = new GameObject("Game Canvas");
        world.deathCanvas = new GameObject("Death Canvas");
        world.controlCanvas = new GameObject("Control Canvas");
        // The control canvas starts hidden. E shows and hides it on the start and death screens.
        world.controlCanvas.SetActive(false);
        world.darknessImage = Child("Darkness", world.gameCanvas).AddComponent<Image>();
        world.blacknessImage = Child("Blackness", world.gameCanvas).AddComponent<Image>();
        // Both overlays start fully transparent. Their alpha is what Print shows as darkness and
        // blackness.
        world.darknessImage.color = world.blacknessImage.color = new Color(1f, 1f, 1f, 0f);
        world.lifeTxt = Child("Life Text", world.deathCanvas).AddComponent<Text>();
        return world;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // A null parent leaves the object at the root of the scene.
        child.transform.SetParent(parent?.transform);
        return child;
    }

    //An object with a box collider of the given size at x, y
    static GameObject Box(string name, float x, float y, float size, GameObject parent)
    {
        GameObject box = Child(name, parent);
        box.transform.localPosition = new Vector3(x, y, 0f);
        box.AddComponent<Collider2D>().size = new Vector2(size, size);
        return box;
    }

    //An inactive wave prefab with a collectible at each x, y
    static GameObject Wave(params float[] xy)
    {
        GameObject wave = new GameObject("Wave");
        // The prefab stays inactive, so its pickups get no Start, Update or triggers. Instantiate
        // activates only the copy.
        wave.SetActive(false);
        // Coordinates come as x, y pairs, so Wave(0, 5, 0, 7) holds 2 collectibles.
        wave.AddComponent<WaveScript>().numOfCollectiblesInWave = xy.Length / 2;
        for (int i = 0; i < xy.Length; i += 2)
        {
            Box("Collectible", xy[i], xy[i + 1], 1f, wave).AddComponent<PickUpScript>();
        }
        return wave;
    }

    //Plays one line: keys go down on its first frame, axes and buttons are held for its seconds
    public static void Play(string line)
    {
        float seconds = 0f;
        // Axes and buttons last only for this line. The engine clears keys after each frame, so a
        // key counts on the first frame only.
        Input.axes.Clear();
        Input.buttons.Clear();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] axis = word.Split('=');
            // Numbers are tried first, so "1.1" is a duration and not a key. If a line has several
            // numbers, the last one wins.
            if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            {
                seconds = number;
            }
            else if (axis.Length == 2)
            {
                // A value after '=' that is not a number throws here.
                Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }
            else if (Enum.TryParse(word, out KeyCode key))
            {
                Input.keysDown.Add(key);
            }
            else
            {
                // Any other word, such as "Sprint", is held as a button.
                Input.buttons.Add(word);
            }
        }
        // At 0.02 s a frame, "1.1" plays 55 frames. A line with no number still plays one frame.
        // Quitting stops the rest.
        for (int frame = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); frame > 0 && !Application.quit; frame--)
        {
            Engine.Frame();
        }
    }

    //Prints what the screen shows
    static void Print(GameWorld world)
    {
        Vector3 at = world.player.transform.position;
        // Only each canvas's own active flag is read.
        string canvases = string.Join(", ", new[] { world.startCanvas, world.gameCanvas, world.deathCanvas, world.controlCanvas }.Where(c => c.active).Select(c => c.name));
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0}] player at {1:0.00}, {2:0.00}{3}; camera {4:0.00}; darkness {5:0.00}, blackness {6:0.00}",
            canvases, at.x, at.y, world.holdingCollectible.active ? ", holding a collectible" : "",
            world.mainCamera.GetComponent<Camera>().orthographicSize, world.darknessImage.color.a, world.blacknessImage.color.a));
        if (world.deathCanvas.active)
        {
            Console.WriteLine(world.lifeTxt.text);
        }
        foreach (string box in Engine.boxes)
        {
            // A box's text can hold newlines, so they are flattened to keep each box on one
            // printed line.
            Console.WriteLine("[" + box.Replace("\n", " ") + "]");
        }
    }
}
