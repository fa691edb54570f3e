// The engine's part of the game: builds the scenes as Unity's scene files would, feeds
// mouse, time, contacts and button clicks, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs the game without a display. Start loads level 0 and runs its first frame. Run applies one
/// console command and then advances exactly one frame. Report lists what changed in the scene
/// since the previous report.
/// </summary>
public static class Example
{
    /// <summary>
    /// Seconds per simulated frame. "wait S" gives round(S / 0.02) frames in total, so "wait 1.1"
    /// runs 55 frames.
    /// </summary>
    public const float Frame = 0.02f;
    /// <summary>
    /// The object being dragged. Each frame's input step sends it OnMouseDrag until "release"
    /// clears it.
    /// </summary>
    static GameObject held;
    /// <summary>
    /// Set through Application.quitting. It ends the console loop and stops Run from stepping
    /// again.
    /// </summary>
    static bool quit;
    /// <summary>
    /// The scene as of the last Report, kept so the next report can name created and removed
    /// objects.
    /// </summary>
    static List<GameObject> shown = new List<GameObject>();

    /// <summary>
    /// Reads one command per line until input ends or the game quits, and prints a report after
    /// each command.
    /// </summary>
    public static void Main(string[] args)
    {
        Application.quitting += () => quit = true;
        // Both sizes are used only when exactly two arguments are given; any other count falls
        // back to 1024 by 768.
        Start(args.Length == 2 ? int.Parse(args[0]) : 1024, args.Length == 2 ? int.Parse(args[1]) : 768);
        Console.WriteLine(Report());
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            Run(line);
            Console.WriteLine(Report());
        }
    }

    /// <summary>
    /// Restores a known start: the screen size, the builder, no held object and a zero clock. It
    /// then loads level 0 and runs one frame so that level's scripts receive Start.
    /// </summary>
    public static void Start(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        // Must be set before Engine.Load, which calls the builder to fill the scene.
        Application.builder = Build;
        held = null;
        Engine.time = 0;
        Engine.Load(0);
        Step();
    }

    /// <summary>
    /// The input callback runs after Start calls and before physics. Clearing buttonDown after the
    /// frame makes a tap last exactly one frame.
    /// </summary>
    static void Step()
    {
        bool loaded = Engine.Frame(Frame, () => held?.SendMessage("OnMouseDrag"));
        Input.buttonDown = false;
        // A load empties the scene, so the new scripts would otherwise wait a whole command before
        // Start. A load during that extra frame recurses again.
        if (loaded) Step(); // the new scene's first frame
    }

    /// <summary>
    /// Every command, unknown or empty ones included, is followed by one frame unless the game has
    /// quit.
    /// </summary>
    public static void Run(string line)
    {
        // Repeated spaces are ignored. An empty line gives an empty array, so FirstOrDefault is
        // null and the help text is printed.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "drag":
                // X and Y are screen pixels. The position stays set for later frames until the
                // next drag.
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                // Grabs the newest active Bird-tagged object only when nothing is held yet. Later
                // drags keep moving the same object.
                held ??= GameObject.FindWithTag("Bird");
                break;
            case "release":
                // OnMouseUp is delivered at once, before this command's own frame.
                held?.SendMessage("OnMouseUp");
                held = null;
                break;
            case "tap":
                // Holds for the single frame that Run steps next.
                Input.buttonDown = true;
                break;
            case "wait":
                // Runs round(S / Frame) - 1 frames here, and Run's closing Step adds the last one.
                // For example, "wait 0.5" gives 24 + 1 = 25 frames, and any S of one frame or less
                // still gives one.
                for (int i = (int)Math.Round(float.Parse(w[1]) / Frame); i > 1; i--) Step();
                break;
            case "hit":
                // Names must match exactly, so clones need their "(Clone)" suffix. The first match
                // in scene order is used.
                GameObject a = GameObject.Find(w[1]), b = GameObject.Find(w[2]);
                if (a == null || b == null) { Console.WriteLine("no such object"); break; }
                // A side without a Rigidbody2D counts as still. A bird moving at (6.5, 0) into a
                // box gives the bird (-6.5, 0) and the box (6.5, 0).
                Vector3 v = Velocity(b) - Velocity(a);
                // a's handlers run before b's, and both run before the frame that follows.
                a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b, relativeVelocity = v });
                b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a, relativeVelocity = -v });
                break;
            case "click":
                // In level 0 the target is "Menu"; in level 1 it is "UI". The message reaches
                // every component of that object, so it goes to whichever of them defines the
                // method.
                Engine.scene.First(o => o.GetComponent<Menu>() != null).SendMessage(w[1]);
                break;
            default:
                Console.WriteLine("commands: drag X Y, release, tap, wait S, hit A B, click M");
                break;
        }
        // Prevents any frame from running after Application.Quit.
        if (!quit) Step();
    }

    /// <summary>
    /// Objects without a body report a zero velocity.
    /// </summary>
    static Vector3 Velocity(GameObject o) => o.GetComponent<Rigidbody2D>()?.velocity ?? default;

    /// <summary>
    /// Calling this updates shown, so an immediate second report lists no created or removed
    /// objects.
    /// </summary>
    public static string Report()
    {
        var lines = new List<string> { "level " + Application.loadedLevel };
        void Changes(string label, List<GameObject> objs)
        {
            // Objects are grouped by name, so three dots print as "3 Dot(Clone)". An empty list
            // adds no line.
            if (objs.Count > 0) lines.Add(label + string.Join(", ", objs.GroupBy(o => o.name).Select(g => g.Count() + " " + g.Key)));
        }
        // Except compares object references, so a new clone with the same name as a removed one
        // still counts as created.
        Changes("created: ", Engine.scene.Except(shown).ToList());
        Changes("removed: ", shown.Except(Engine.scene).ToList());
        shown = Engine.scene.ToList();
        GameObject bird = GameObject.FindWithTag("Bird");
        if (bird != null)
            lines.Add($"bird {bird.name} at {bird.transform.position} angle {bird.transform.localRotation.eulerAngles.z:0.#}"
                + (bird.transform.localScale.x < 0 ? " mirrored" : "") + " velocity " + Velocity(bird));
        if (Application.loadedLevel == 1)
        {
            // Dots at x of -1000 or less are treated as parked off screen and are not counted.
            lines.Add("dots on screen " + Engine.scene.Count(o => o.name == "Dot(Clone)" && o.transform.position.x > -1000));
            lines.Add("bands end at " + string.Join(" and ", Engine.scene.Select(o => o.GetComponent<LineRenderer>()).Where(l => l != null).Select(l => l.GetPosition(1))));
            // A gold counts as shown unless its local x is exactly -5000, the spot where hidden
            // windows sit.
            lines.Add($"time bar {GameObject.Find("TimeBar").GetComponent<UISlider>().value:0.##}, pigs destroyed {GUIControl.destroyed}, golds shown "
                + Engine.scene.Count(o => o.name.StartsWith("gold") && o.transform.localPosition.x != -5000));
            // Only windows moved away from -5000 are listed, along with the Animator state they
            // last played.
            foreach (GameObject window in new[] { "pause", "success", "fail" }.Select(GameObject.Find))
                if (window.transform.localPosition.x != -5000)
                    lines.Add($"{window.name} window shows, playing {window.GetComponent<Animator>().state}");
            lines.Add($"camera size {Camera.main.orthographicSize:0.###}, minimap {GameObject.Find("Minimap").GetComponent<Camera>().rect}");
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Objects made with inScene false stay out of the scene as prefabs. The parent is set before
    /// localPosition, so "at" is relative to that parent.
    /// </summary>
    static GameObject Make(string name, Vector3 at, bool inScene = true, Transform parent = null, string tag = "Untagged")
    {
        // The tag is applied after the constructor has already added the object to the scene.
        GameObject o = new GameObject(name, inScene) { tag = tag };
        o.transform.parent = parent;
        o.transform.localPosition = at;
        return o;
    }

    /// <summary>
    /// Adds and configures the component before any frame runs, so the values set here are already
    /// in place when the script's Start runs.
    /// </summary>
    static T With<T>(this GameObject o, Action<T> set = null) where T : Component, new()
    {
        T c = o.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// Level 0 holds only the menu. Every other level number builds this same play scene. Creation
    /// order matters: scripts start and update in scene order, and FindWithTag returns the last
    /// match.
    /// </summary>
    public static void Build(int level)
    {
        if (level == 0)
        {
            Make("Menu", default).With<Menu>();
            return;
        }
        Make("Main Camera", new Vector3(0, 0, -10), tag: "MainCamera").With<Camera>();
        GameObject pivot = Make("Pivot_", new Vector3(-3, -1, 0));
        GameObject sling = Make("Sling", new Vector3(-3, -1.2f, 0));
        for (int i = 0; i < 2; i++)
        {
            int index = i;
            Make("Rubber" + i, default, parent: sling.transform).With<Rubber>(r => { r.index = index; r.mat = new Material(); });
        }
        Make("underlay", default).With<Bird_underlay>();

        // Prefabs never receive Start or Update themselves; only their Instantiate clones join the
        // scene.
        GameObject explosion = Make("Explosion", default, false);
        GameObject dot = Make("Dot", default, false);
        GameObject force = Make("Force", default, false);
        // Kinematic, so the frame moves it by its velocity but adds no gravity.
        force.With<Rigidbody2D>(rb => rb.bodyType = RigidbodyType2D.Kinematic);
        force.With<DestroyForce>();
        GameObject egg = Make("Bird_Bomb1", default, false, tag: "Egg");
        egg.With<Collider2D>();
        egg.With<Rigidbody2D>();
        egg.With<EggBomb>(e => e.explosionPrefab = explosion);
        // Four bird prefabs, in this order. Each one references the force, egg and dot prefabs,
        // and its Sprite and Circle children are copied into every clone.
        GameObject[] birds = new[] { "Bird_angry", "Bird_Yellow", "Bird_White", "Bird_Bomb" }.Select(name =>
        {
            GameObject bird = Make(name, default, false, tag: "Bird");
            bird.With<Collider2D>();
            bird.With<Rigidbody2D>();
            bird.With<Bird>(b => { b.springRange = 1; b.exp = force; b.bomb = egg; b.circle = dot; });
            Make("Sprite", default, false, bird.transform);
            Make("Circle", default, false, bird.transform);
            return bird;
        }).ToArray();

        GameObject[] boxes = new GameObject[3];
        // Indices 0 to 2 make Box1 to Box3 at x 2, 2.6 and 3.2 with y -2.5. Indices 3 to 5 make
        // Pig1 to Pig3 at the same x values with y -1.9, tagged "pig". All are kinematic, so they
        // do not fall.
        for (int i = 0; i < 6; i++)
        {
            GameObject block = Make(i < 3 ? "Box" + (i + 1) : "Pig" + (i - 2), new Vector3(2 + 0.6f * (i % 3), i < 3 ? -2.5f : -1.9f, 0), tag: i < 3 ? "Untagged" : "pig");
            block.With<Collider2D>();
            block.With<Rigidbody2D>(rb => rb.bodyType = RigidbodyType2D.Kinematic);
            block.With<DestructableObject>(d => d.explosionPrefab = explosion);
            if (i < 3) boxes[i] = block;
        }

        GameObject ui = Make("UI", default);
        GameObject Window(string name, Vector3 at) { GameObject w = Make(name, at); w.With<Animator>(); return w; }
        // UI components are added in this order, which is also the order they start in and the
        // order SendMessage visits them.
        ui.With<PrepareBirds>(p => { p.birds = birds; p.boxes = boxes; p.pivot = pivot; });
        ui.With<Flags>();
        ui.With<GUIControl>(g =>
        {
            g.canvas = Window("pause", default);
            g.success = Window("success", default);
            g.fail = Window("fail", default);
            g.starBar = Make("StarBar", new Vector3(0, 3, 0));
            g.gold1 = Window("gold1", new Vector3(-0.5f, 3, 0));
            g.gold2 = Window("gold2", new Vector3(0, 3, 0));
            g.gold3 = Window("gold3", new Vector3(0.5f, 3, 0));
        });
        ui.With<Menu>();

        GameObject timeBar = Make("TimeBar", new Vector3(-4, 3, 0));
        UISlider slider = timeBar.With<UISlider>();
        // timeSlider is non-public and is set through reflection. Its name must match the field
        // exactly, or GetField gives null and building throws.
        timeBar.With<ShowTimeline>(s => typeof(ShowTimeline).GetField("timeSlider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, slider));

        GameObject minimap = Make("Minimap", default);
        minimap.With<Camera>();
        minimap.With<UIViewport>(v =>
        {
            // The viewport is given by two world-space markers, at (2, 3) and (4, 2).
            v.topLeft = Make("MinimapTopLeft", new Vector3(2, 3, 0)).transform;
            v.bottomRight = Make("MinimapBottomRight", new Vector3(4, 2, 0)).transform;
            v.fullSize = 4;
        });
    }
}
