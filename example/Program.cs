// The start: does the engine's part for the game in src/. It creates the assets, builds the four build
// scenes in code with the inspector's settings, loads the first, and turns typed commands into input and
// frames on the engine stand-in (stubs/UnityEngine).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main's read loop and the quit command share one piece of state, running, which is cleared
/// through Application.quitting, so the loop stops after a quit without ending the process at once.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed as help whenever Run meets an unknown word, a missing argument or a number or name
    /// that does not parse.
    /// </summary>
    private const string Commands = "commands: press X Y, move X Y, release, touch X Y, swipe X Y, lift, key NAME, button NAME, wait SECONDS, quit";
    /// <summary>
    /// Checked before each ReadLine; the quitting handler registered in Main sets it to false.
    /// </summary>
    private static bool running = true;

    public static void Main(string[] args)
    {
        // The first argument must name a RuntimePlatform member, for example Android; with no
        // argument the platform is LinuxEditor.
        Application.platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.LinuxEditor;
        Application.quitting += () => running = false;
        // Setup must come first because it fills Engine.scenes, which LoadScene and the frame
        // after it look up by name.
        Setup();
        // This only queues scene 0, MainMenu; the Frame below performs the load at its end, so the
        // new behaviours get Awake there and Start only with the first command's frame.
        SceneManager.LoadScene(Engine.scenes[0].name);
        Engine.Frame();
        // One status line is printed before any command, showing the freshly loaded scene.
        Console.WriteLine(Status());
        string line;
        // Ends on the quit command or when standard input runs out and ReadLine gives null.
        while (running && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>Creates the assets and registers the build scenes MainMenu, ChooseBallMenu, Level01 and Level02.</summary>
    public static void Setup()
    {
        // Every scene built below uses this one AudioManager; as it is not a GameObject, scene
        // loads never remove it.
        var audioManager = ScriptableObject.CreateInstance<AudioManager>();
        // Each clip has 22050 samples at 44100 Hz, so its length is 22050 / 44100 = 0.5 s.
        audioManager.sounds = "level_start button_click button_click2 shoot1 failure coin_pickup yipee".Split(' ')
            .Select(n => new Sound { name = n, clip = AudioClip.Create(n, 22050, 1, 44100, false) }).ToArray();
        var physics = ScriptableObject.CreateInstance<PhysicsProperties>();
        // Engine.Prefab keeps the skins out of every scene, so they get no messages, survive loads
        // and can be handed to BallSelector and GameManager as transforms to copy.
        var skins = new[] { Engine.Prefab("BallSkin01"), Engine.Prefab("BallSkin02") };
        foreach (var skin in skins)
        {
            skin.AddComponent<MeshRenderer>();
        }
        var gameManager = Engine.Prefab("GameManager");
        // The first skin is the GameManager prefab's default ball.
        gameManager.AddComponent<GameManager>().DEFAULT_BALL_PREFAB = skins[0].transform;

        // Builds what every scene has: a Loader pointing at the GameManager prefab, the camera
        // tagged MainCamera so Camera.main finds it, the buttons, and the coin and gem counters,
        // each with its Text on a child object.
        void Common(Transform cameraParent, Vector3 cameraPosition, Quaternion cameraRotation)
        {
            Make("Loader", 0, 0, 0).AddComponent<Loader>().gameManager = gameManager;
            var camera = Make("Main Camera", cameraPosition.x, cameraPosition.y, cameraPosition.z, cameraParent);
            camera.tag = "MainCamera";
            camera.transform.localRotation = cameraRotation;
            camera.AddComponent<Camera>();
            Make("Buttons", 0, 0, 0).AddComponent<ButtonDelegate>().audioManager = audioManager;
            // Status reads these counters through GetComponentInChildren<Text>, which finds the
            // Text on the child.
            Make("Text", 0, 0, 0, Make("Coins", 0, 0, 0).AddComponent<UpdateCoinText>().transform).AddComponent<Text>();
            Make("Text", 0, 0, 0, Make("Gems", 0, 0, 0).AddComponent<UpdateGemText>().transform).AddComponent<Text>();
        }

        void ChooseBallMenu()
        {
            Common(null, new Vector3(0, 0.5f, -5), Quaternion.identity);
            Box(Make("Floor", 0, 0, 0), false, new Vector3(0, -0.5f, 0), new Vector3(6, 1, 4));
            for (int i = 0; i < 2; i++)
            {
                // i = 0 puts the first ball at x = -1 and i = 1 puts the second at x = 1, both at
                // y = 0.5 above the floor's top face at y = 0.
                var ball = Make("SelectBall0" + (i + 1), i * 2 - 1, 0.5f, 0);
                ball.AddComponent<Rigidbody>();
                ball.AddComponent<SphereCollider>();
                var selector = ball.AddComponent<BallSelector>();
                // Selector i gets skin i, so the left ball stands for BallSkin01 and the right one
                // for BallSkin02.
                selector.prefab = skins[i].transform;
                selector.velocity = 2;
            }
            Make("BallSelection", 0, 0, 0).AddComponent<BallSelectionCoordinator>();
        }

        // Level01 and Level02 both use this builder, so the two levels have the same layout.
        void Level()
        {
            // A centre of (0, -0.5, 5) and a size of (4, 1, 14) put the top face at y = 0,
            // spanning x from -2 to 2 and z from -2 to 12.
            Box(Make("Ground", 0, 0, 0), false, new Vector3(0, -0.5f, 5), new Vector3(4, 1, 14));
            var ball = Make("Ball", 0, 0.1f, 0);
            // Status finds the ball by the Ball tag.
            ball.layer = 8;
            ball.tag = "Ball";
            // A radius of 0.1 at y = 0.1 makes the ball touch the ground's top face.
            ball.AddComponent<SphereCollider>().radius = 0.1f;
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<LineRenderer>();
            // The pivot starts where the ball is, and the camera made by Common below is its
            // child, so the camera moves and turns with the pivot.
            var pivot = Make("CameraPivot", 0, 0.1f, 0);
            pivot.AddComponent<Rotator>();
            var follow = pivot.AddComponent<FollowObject>();
            follow.target = ball;
            follow.lerpSpeed = 0.5f;
            // Looks down at the pivot from (0, 2, -3), so a ball at rest is at the screen's middle.
            Common(pivot.transform, new Vector3(0, 2, -3), Quaternion.Euler(MathF.Atan2(2, 3) * 180 / MathF.PI, 0, 0));
            var control = ball.AddComponent<BallControl>();
            control.physics = physics;
            control.audioManager = audioManager;
            control.cameraPivot = pivot.transform;
            control.smoke = Make("Smoke", 0, 0, 0).AddComponent<ParticleSystem>();
            control.fadeEffect = Make("FadeEffect", 0, 0, 0).AddComponent<Animator>();
            // Along the ground, the coin is at z = 3, the gem at z = 6 and the hole at z = 9, on
            // the centre line; the force field, platform and pebble sit beside it between z = 4
            // and z = 8, all within the ground's x range of -2 to 2.
            var pickupSize = new Vector3(0.4f, 0.4f, 0.4f);
            // The trigger box sits on a child of the Coin object, at the child's origin, which
            // coincides with the coin's own position.
            var coin = Make("CoinTrigger", 0, 0, 0, Make("Coin", 0, 0.1f, 3).transform);
            Box(coin, true, Vector3.zero, pickupSize);
            coin.AddComponent<Coin>().audioManager = audioManager;
            var gem = Make("GemTrigger", 0, 0, 0, Make("Gem", 0, 0.1f, 6).transform);
            Box(gem, true, Vector3.zero, pickupSize);
            gem.AddComponent<Gem>().audioManager = audioManager;
            var hole = Make("Hole", 0, 0, 9);
            Box(hole, true, Vector3.zero, pickupSize);
            hole.AddComponent<ParticleSystem>();
            hole.AddComponent<Hole>().audioManager = audioManager;
            var forceField = Make("ForceField", 1.3f, 0.25f, 4);
            // Centred at y = 0.25 with a height of 0.5, the field reaches from the ground's top
            // face up to y = 0.5.
            Box(forceField, true, Vector3.zero, new Vector3(0.8f, 0.5f, 1));
            forceField.AddComponent<ForceFieldDrag>();
            var platform = Make("Platform", -1.3f, 0.05f, 5);
            // The platform's rigidbody is kinematic, so its own script moves it rather than the
            // physics step.
            platform.AddComponent<Rigidbody>().isKinematic = true;
            // A height of 0.1 centred at y = 0.05 makes the platform lie on the ground, from y = 0
            // to y = 0.1.
            Box(platform, false, Vector3.zero, new Vector3(0.8f, 0.1f, 1));
            platform.AddComponent<OscillatingPlatform>();
            Make("Pebble", 1.5f, 0.05f, 8).AddComponent<RandomPush>();
        }

        // Clearing first means a repeated Setup replaces the four scenes instead of appending
        // more.
        Engine.scenes.Clear();
        // The list order gives the build indices: MainMenu is 0 and is the one Main loads.
        Engine.scenes.Add(("MainMenu", () => Common(null, Vector3.zero, Quaternion.identity)));
        Engine.scenes.Add(("ChooseBallMenu", ChooseBallMenu));
        Engine.scenes.Add(("Level01", Level));
        Engine.scenes.Add(("Level02", Level));
    }

    /// <summary>Runs one command and its frames, then prints the status line. An unknown or malformed command prints the commands and changes nothing.</summary>
    public static void Run(string line)
    {
        // Removing empty entries lets extra spaces through; a blank line yields no words, so
        // FirstOrDefault gives null and the default case prints the help.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // With the invariant culture, numbers always use a dot, as in 0.5, whatever the machine's
        // locale; a missing word throws IndexOutOfRangeException, which the catch turns into the
        // help line.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        Vector2 Point() => new Vector2(Number(1), Number(2));
        try
        {
            // Every command but wait and quit runs exactly one frame after its input change.
            int frames = 1;
            switch (words.FirstOrDefault())
            {
                // The pointer moves and one frame runs with the button still up, so the jump in
                // Mouse X is seen only without Fire1; the button then goes down for the command's
                // own frame, in which Mouse X is 0.
                case "press":
                    Input.mousePosition = Point();
                    Engine.Frame();
                    Input.mouseButton = true;
                    break;
                // Mouse X in the next frame is 0.1 times the x change: moving from x 400 to 500
                // gives 10.
                case "move":
                    Input.mousePosition = Point();
                    break;
                case "release":
                    Input.mouseButton = false;
                    break;
                // After this frame, Input.Upkeep turns the Began touch into Stationary.
                case "touch":
                    Input.touches.Add(new Touch { phase = TouchPhase.Began, position = Point() });
                    break;
                case "swipe":
                    var to = Point();
                    // With no touch present, this index throws ArgumentOutOfRangeException, which
                    // derives from ArgumentException and so prints the help.
                    var from = Input.touches[0].position;
                    // The delta is measured from the touch's last position: going from (400, 300)
                    // to (450, 300) gives (50, 0).
                    Input.touches[0] = new Touch { phase = TouchPhase.Moved, position = to, deltaPosition = new Vector2(to.x - from.x, to.y - from.y) };
                    break;
                case "lift":
                    // Input.Upkeep removes the Ended touch after this frame.
                    Input.touches[0] = new Touch { phase = TouchPhase.Ended, position = Input.touches[0].position };
                    break;
                case "key":
                    // The key counts as down for one frame only, because Upkeep clears keysDown; a
                    // name that is not a KeyCode throws ArgumentException.
                    Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "button":
                    // Engine.Send would also reach private and inherited methods and silently
                    // ignore unknown names, so this restricts the command to ButtonDelegate's own
                    // public instance methods and reports any other name.
                    _ = typeof(ButtonDelegate).GetMethod(words[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? throw new ArgumentException(words[1]);
                    // Common puts one ButtonDelegate into each scene built here, and the first one
                    // found receives the call.
                    Engine.Send(UnityEngine.Object.FindObjectsOfType<ButtonDelegate>()[0], words[1]);
                    break;
                case "wait":
                    // Seconds become frames at 60 per second, with at least one: wait 0.5 gives 30
                    // frames and wait 0 gives 1.
                    frames = Math.Max(1, (int)MathF.Round(Number(1) * 60));
                    break;
                case "quit":
                    // Quit raises quitting, which clears running; the method returns without a
                    // frame or a status line.
                    Application.Quit();
                    return;
                default:
                    throw new FormatException();
            }
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
            Console.WriteLine(Status());
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Commands);
        }
    }

    /// <summary>
    /// The line shows the scene name and t with two decimals, then the ball's position if an object
    /// tagged Ball exists, then the two counters, then the chosen ball only while a
    /// BallSelectionCoordinator exists.
    /// </summary>
    private static string Status()
    {
        var ball = GameObject.FindGameObjectWithTag("Ball");
        var selection = UnityEngine.Object.FindObjectsOfType<BallSelectionCoordinator>().FirstOrDefault();
        return $"{Engine.scene} t={Time.timeSinceLevelLoad:F2}" + (ball == null ? "" : $" ball={ball.transform.position}") +
            $" coins={Shown<UpdateCoinText>()} gems={Shown<UpdateGemText>()}" + (selection == null ? "" : " selected=" + selection.selectedBall);
    }

    /// <summary>
    /// With no T in the scene this yields null, which the interpolation in Status shows as an empty
    /// value.
    /// </summary>
    private static string Shown<T>() where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault()?.GetComponentInChildren<Text>().text;

    /// <summary>
    /// The parent is attached first, while the new object is still at the origin, so x, y and z
    /// become coordinates relative to the parent.
    /// </summary>
    private static GameObject Make(string name, float x, float y, float z, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>
    /// The centre and size are in the object's local frame, so a centre of zero puts the box on the
    /// object's own position.
    /// </summary>
    private static void Box(GameObject gameObject, bool isTrigger, Vector3 center, Vector3 size)
    {
        var box = gameObject.AddComponent<BoxCollider>();
        box.isTrigger = isTrigger;
        box.center = center;
        box.size = size;
    }
}
