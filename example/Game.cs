// The host: plays the engine's part for the scripts in src/. It builds the scenes that they name,
// runs frames in the engine's order and reads the player's input, a line a frame, from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Send adds BindingFlags.Instance to this, so engine messages such as Start and Update reach
    /// private methods too; clicks use Public alone.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Behaviours that have already been sent Start. Send calls only members of this set, so a
    /// behaviour gets no message before its Start frame; Load empties it.
    /// </summary>
    private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    public static string scene;
    /// <summary>
    /// Input carried from Play into the next Frame: the object being dragged, the press and release
    /// flags of the current line, and a method name and an object name that are each used once and
    /// then cleared.
    /// </summary>
    private static GameObject pressed;
    private static bool down;
    private static bool release;
    private static string click;
    private static string fall;

    public static void Main(string[] args)
    {
        // Makes float.Parse of input such as "0.5" and all printed numbers use a dot, whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load(args.Length > 0 ? args[0] : "Menu");
        string line;
        // Stops at end of input or once a frame quits the game.
        while ((line = Console.ReadLine()) != null && Play(line))
        {
        }
    }

    public static void Load(string name)
    {
        // Resets all per-scene state before building, so nothing from the previous scene gets
        // messages or stays dragged.
        SceneManager.objects.Clear();
        started.Clear();
        pressed = null;
        SceneManager.requested = null;
        Application.quit = false;
        scene = name;
        Console.WriteLine("scene " + name);
        switch (name)
        {
            case "Menu":
                new GameObject("Menu").AddComponent<Menu>();
                break;
            case "Default":
                BuildDefault();
                break;
            case "Tutorial":
                BuildTutorial();
                break;
            default:
                // The object list has already been cleared by the time this throws.
                throw new ArgumentException("No scene named " + name);
        }
    }

    // Plays one line of input; false once the game has quit.
    public static bool Play(string line)
    {
        // One line is a list of words, for example "LeftShift mouse 100 0 x3", which holds
        // LeftShift with the mouse at (100, 0) for three frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var keys = new HashSet<KeyCode>();
        int times = 1;
        float scroll = 0;
        bool show = false;
        for (int i = 0; i < words.Length; i++)
        {
            switch (words[i])
            {
                case "mouse":
                    // Takes the next two words as x and y; z is always 0.
                    Input.mousePosition = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0);
                    break;
                case "scroll":
                    scroll = float.Parse(words[++i]);
                    break;
                case "press":
                    string name = words[++i];
                    // The first active object with that name is used; if there is none, pressed
                    // becomes null and no mouse messages are sent.
                    pressed = SceneManager.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
                    down = true;
                    break;
                case "release":
                    release = true;
                    break;
                case "click":
                    click = words[++i];
                    break;
                case "fall":
                    fall = words[++i];
                    break;
                case "show":
                    show = true;
                    break;
                default:
                    // "x30" sets 30 frames for the line; every other word must name a KeyCode, or
                    // Enum.Parse throws.
                    if (words[i].StartsWith('x'))
                    {
                        times = int.Parse(words[i].Substring(1));
                    }
                    else
                    {
                        keys.Add(Enum.Parse<KeyCode>(words[i]));
                    }
                    break;
            }
        }
        // For "A x30", the first frame has heldBefore set to the previous line's keys and held to
        // {A}; frames 2 to 30 have both as {A}, so GetKeyDown(A) is true only on the first.
        for (int n = 0; n < times; n++)
        {
            Input.heldBefore = Input.held;
            Input.held = keys;
            // The same scroll delta is applied on every repeated frame, not just the first.
            Input.mouseScrollDelta = new Vector2 { y = scroll };
            // Any frames left on the line are skipped once the game quits.
            if (!Frame())
            {
                return false;
            }
        }
        if (show)
        {
            Show();
        }
        return true;
    }

    private static bool Frame()
    {
        // started.Add returns true only for behaviours not seen before, so this Where both selects
        // and records them; each active behaviour gets Start once, on the first frame it is found.
        Send(Object.FindObjectsOfType<MonoBehaviour>().Where(started.Add), "Start", Any);
        Send(Object.FindObjectsOfType<MonoBehaviour>(), "FixedUpdate", Any);
        // Throws from First when no object has that name.
        if (fall != null)
        {
            GameObject piece = SceneManager.objects.First(g => g.name == fall);
            LostObjects lost = Object.FindObjectOfType<LostObjects>();
            piece.transform.position = lost.transform.position;
            piece.GetComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
            piece.GetComponent<Rigidbody>().angularVelocity = new Vector3(1, 2, 3);
            // Puts the piece on the catching trigger with a fall and a spin, then sends
            // OnTriggerEnter with the piece's collider to the trigger's own behaviours.
            Send(On(lost.gameObject), "OnTriggerEnter", Any, piece.GetComponent<Collider>());
            fall = null;
        }
        if (pressed != null)
        {
            // A "press X" line gives OnMouseDown, each later frame gives OnMouseDrag, and
            // "release" gives OnMouseUp and drops the object. With "press X x3", the first frame
            // gets Down and the next two get Drag.
            Send(On(pressed), release ? "OnMouseUp" : down ? "OnMouseDown" : "OnMouseDrag", Any);
            if (release)
            {
                pressed = null;
            }
        }
        // Cleared after the first frame of a line, so repeated frames neither press nor release
        // again.
        down = release = false;
        if (click != null)
        {
            // Acts like a button: only public methods with that name are called.
            Send(Object.FindObjectsOfType<MonoBehaviour>(), click, BindingFlags.Public);
            click = null;
        }
        Send(Object.FindObjectsOfType<MonoBehaviour>(), "Update", Any);
        Send(Object.FindObjectsOfType<MonoBehaviour>(), "LateUpdate", Any);
        // Destroy only queues objects, so anything destroyed during the frame still gets the rest
        // of its messages up to here.
        Object.DestroyDoomed();
        if (SceneManager.requested != null)
        {
            // Scene changes take effect at the end of a frame; the new scene's behaviours get
            // Start on the next frame.
            Load(SceneManager.requested);
        }
        if (Application.quit)
        {
            Console.WriteLine("quit");
            return false;
        }
        return true;
    }

    private static IEnumerable<MonoBehaviour> On(GameObject gameObject)
    {
        // Only active, started behaviours on that single object.
        return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.gameObject == gameObject);
    }

    // Calls the method by name on each started behaviour that has it; a script's exception is printed.
    private static void Send(IEnumerable<MonoBehaviour> behaviours, string method, BindingFlags access, params object[] args)
    {
        // ToArray takes a snapshot, so behaviours added or destroyed while the calls run do not
        // disturb the loop. A behaviour without the method is skipped, and the others still get
        // the call after one throws.
        foreach (MonoBehaviour behaviour in behaviours.Where(started.Contains).ToArray())
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | access)?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    private static void Show()
    {
        foreach (GameObject g in SceneManager.objects)
        {
            // Prints one line per object, then one indented line for each of the four component
            // types it has.
            Console.WriteLine(g.name + " " + g.transform.position + " " + g.transform.eulerAngles + (g.activeInHierarchy ? "" : " hidden"));
            TMP_Text text = g.GetComponent<TMP_Text>();
            Slider slider = g.GetComponent<Slider>();
            Rigidbody body = g.GetComponent<Rigidbody>();
            CheckDistance check = g.GetComponent<CheckDistance>();
            if (text != null)
            {
                Console.WriteLine("  text: " + text.text);
            }
            if (slider != null)
            {
                Console.WriteLine("  slider: " + slider.value + " of " + slider.maxValue);
            }
            if (body != null)
            {
                Console.WriteLine("  kinematic: " + body.isKinematic + " velocity: " + body.velocity);
            }
            if (check != null)
            {
                Console.WriteLine("  distance: " + check.distance);
            }
        }
    }

    private static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        gameObject.transform.parent = parent;
        return gameObject;
    }

    private static TMP_Text Text(string name)
    {
        TMP_Text text = Make(name, Vector3.zero).AddComponent<TMP_Text>();
        // Starts as an empty string rather than null.
        text.text = "";
        return text;
    }

    private static GameObject Piece<T>(string name, Vector3 position, Transform parent) where T : MonoBehaviour, new()
    {
        GameObject piece = Make(name, position, parent);
        piece.AddComponent<Rigidbody>();
        piece.AddComponent<Collider>();
        piece.AddComponent<T>();
        return piece;
    }

    // As the scene file sets it: private serialized fields are set by name.
    private static void Set(object target, string field, object value)
    {
        // A name that matches no field makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // The camera rig, its camera, the stage and the trigger that catches lost pieces.
    private static void BuildStage()
    {
        GameObject stage = Make("Stage", Vector3.zero);
        CameraControls controls = Make("CameraRig", Vector3.zero).AddComponent<CameraControls>();
        // The rig carries the camera as a child at (0, 3, -10), so turning the rig swings the
        // camera around the stage.
        controls.cameraMoveSpeed = 5;
        controls.maxCamSpeed = 45;
        controls.speed = 10;
        controls.minDistance = 5;
        controls.maxDistance = 15;
        controls.maxX = 4;
        controls.maxY = 4;
        controls.maxZ = 4;
        controls.minY = 0;
        controls.look = stage;
        Make("Main Camera", new Vector3(0, 3, -10), controls.transform).AddComponent<Camera>();
        // The trigger sits 10 units below the stage to catch pieces that fall off.
        GameObject lost = Make("LostObjects", new Vector3(0, -10, 0));
        lost.AddComponent<Collider>();
        lost.AddComponent<LostObjects>();
    }

    private static GameObject Puzzle(int number, float levelTime)
    {
        GameObject root = Make("Puzzle" + number, Vector3.zero);
        root.AddComponent<PrefabTimer>().levelTime = levelTime;
        // Piece A starts at (-2, 0, 0) + (0, 0.3, 0) from its target, a distance of 0.3; piece B
        // starts at (2, 0, 0) + (0, 0, 1), a distance of 1.
        foreach (var (side, x, offset) in new[] { ("A", -2f, new Vector3(0, 0.3f, 0)), ("B", 2f, new Vector3(0, 0, 1)) })
        {
            GameObject target = Make("Target" + number + side, new Vector3(x, 0, 0), root.transform);
            GameObject piece = Piece<DragPhysicsObject>("Piece" + number + side, target.transform.position + offset, root.transform);
            piece.AddComponent<CheckDistance>().target = target;
        }
        return root;
    }

    private static void BuildDefault()
    {
        var puzzles = new List<GameObject> { Puzzle(1, 30), Puzzle(2, 20) };
        // The puzzles are built first and then dropped from the scene list, so they act as
        // templates reachable only through spawnAbles and receive no messages themselves.
        SceneManager.objects.Clear();
        BuildStage();
        Make("PauseTime", Vector3.zero).AddComponent<PauseTime>().difficulty = 1;
        Make("TestScroll", new Vector3(0, 0, 5)).AddComponent<TestScroll>();
        SpawnPair spawner = Make("SpawnPair", Vector3.zero).AddComponent<SpawnPair>();
        spawner.spawnAbles = puzzles;
        // Field names are used as they stand; they must match the private fields of SpawnPair
        // exactly.
        Set(spawner, "checkDistances", new List<CheckDistance>());
        Set(spawner, "nextLevel", Text("NextLevelText"));
        Set(spawner, "ScoreText", Text("ScoreText"));
        Set(spawner, "timeText", Text("TimeText"));
        Set(spawner, "timeSlider", Make("TimeSlider", Vector3.zero).AddComponent<Slider>());
    }

    private static void BuildTutorial()
    {
        GameObject prefab = Make("TutorialPuzzle", Vector3.zero);
        Piece<TutorialClickDrag>("TutorialPiece", new Vector3(0, 1, 0), prefab.transform);
        // The prefab is dropped from the scene the same way; the six list entries all point to
        // this one object.
        SceneManager.objects.Clear();
        BuildStage();
        Tutorial tutorial = Make("Tutorial", Vector3.zero).AddComponent<Tutorial>();
        tutorial.spawnAbles = Enumerable.Repeat(prefab, 6).ToList();
        tutorial.tutorialText = Text("TutorialText");
        tutorial.buttonText = Text("ButtonText");
    }
}
