using UnityEngine;

/// <summary>
/// Builds scenes in code with the game's own components, setting their inspector fields as a scene
/// file would (art is a blank placeholder). Used by the host for the demo level and by the tests for
/// small scenes: Level() or Demo(), then AddTile and the fields below; objects get Awake and Start in
/// the next StandIn.RunFrame, so fields set before it count as scene values.
/// </summary>
public class SceneBuilder
{
    /// <summary>Where Demo() puts the player: on the floor, clear of the staircase, ramp and lift.</summary>
    public static readonly Vector3 DemoStart = new Vector3(10f, 1.5f, 0f);

    public GameManager gameManager;
    public GameObject tilePrefab;
    public SoundeffectManager soundManager;
    public Renderer textboxRenderer;
    public PauseMenu pauseMenu;
    public UIHider hud;
    public overlay[] hudDigits;
    public Texture2D[] digits;
    public UserPlayer player;
    public CollisionProvider probe;
    public UserAnimationStateMachine animation;
    public footscript[] feet;
    public CameraScript camera;
    public CamFollower camFollower;

    /// <summary>The game's demo level: GameManager.generateMap builds the map from TilePrefab.</summary>
    public static SceneBuilder Demo()
    {
        return Level(DemoStart, true);
    }

    /// <summary>
    /// A fresh scene (StandIn.Reset) with GameManager, sound, text box, pause menu, HUD, the player
    /// at start and the camera; no tiles unless demolevel. Set Application.persistentDataPath after
    /// this and before the first frame.
    /// </summary>
    public static SceneBuilder Level(Vector3 start, bool demolevel = false)
    {
        StandIn.Reset();
        // What the game itself forgets before every scene change (LevelLoader, PauseMenu).
        OnOffMoveAdministrator.killAllContents();
        GrindingObstacle.killAllContents();
        SceneBuilder scene = new SceneBuilder();
        scene.AddGameManager(demolevel);
        scene.AddPlayer(start);
        scene.AddCamera();
        return scene;
    }

    public static Material NewMaterial()
    {
        return new Material(Shader.Find("Standard"));
    }

    public static Texture2D[] NewTextures(int count)
    {
        Texture2D[] result = new Texture2D[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = new Texture2D(1, 1);
        }
        return result;
    }

    public static GameObject NewObject(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        return go;
    }

    /// <summary>An object with a MeshRenderer and a blank material.</summary>
    public static MeshRenderer NewRenderer(string name, Transform parent = null, bool enabled = true)
    {
        MeshRenderer renderer = NewObject(name, parent).AddComponent<MeshRenderer>();
        renderer.material = NewMaterial();
        renderer.enabled = enabled;
        return renderer;
    }

    static Renderer[] NewRenderers(string name, int count, Transform parent)
    {
        Renderer[] result = new Renderer[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = NewRenderer(name + i, parent);
        }
        return result;
    }

    /// <summary>
    /// GameManager with its TilePrefab, the sound manager, the text box renderer, the pause menu and
    /// the HUD. With demolevel it builds the demo map in its Awake.
    /// </summary>
    public GameManager AddGameManager(bool demolevel = false)
    {
        digits = NewTextures(10);
        tilePrefab = MakeTilePrefab();

        GameObject go = NewObject("GameManager");
        gameManager = go.AddComponent<GameManager>();
        gameManager.demolevel = demolevel;
        gameManager.TilePrefab = tilePrefab;
        gameManager.onoffmaterial = NewMaterial();
        gameManager.music = go.AddComponent<AudioSource>();
        textboxRenderer = NewRenderer("Textbox", null, false);
        gameManager.textboxrenderer = textboxRenderer;

        GameObject sound = NewObject("SoundeffectManager");
        soundManager = sound.AddComponent<SoundeffectManager>();
        soundManager.floppySound = sound.AddComponent<AudioSource>();
        soundManager.nonoSound = sound.AddComponent<AudioSource>();
        soundManager.jinjoSound = sound.AddComponent<AudioSource>();
        soundManager.boostSound = sound.AddComponent<AudioSource>();
        soundManager.stompSound = sound.AddComponent<AudioSource>();
        soundManager.timerSound = sound.AddComponent<AudioSource>();
        soundManager.grindSound = sound.AddComponent<AudioSource>();
        soundManager.demageSound = sound.AddComponent<AudioSource>();
        soundManager.dashSound = sound.AddComponent<AudioSource>();
        soundManager.jumpSound = sound.AddComponent<AudioSource>();
        soundManager.jump2Sound = sound.AddComponent<AudioSource>();
        soundManager.jump3Sound = sound.AddComponent<AudioSource>();
        soundManager.keySound = sound.AddComponent<AudioSource>();
        soundManager.savePointSound = sound.AddComponent<AudioSource>();
        soundManager.checkPointSound = sound.AddComponent<AudioSource>();

        AddHud();
        AddPauseMenu();
        return gameManager;
    }

    /// <summary>TilePrefab: Tile with a box CollisionObject, MeshFilter and MeshRenderer, kept out of the scene.</summary>
    GameObject MakeTilePrefab()
    {
        GameObject go = NewObject("TilePrefab");
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>().material = NewMaterial();
        go.AddComponent<CollisionObject>().type = CollisionType.Box;
        go.AddComponent<Tile>();
        StandIn.MakePrefab(go);
        return go;
    }

    /// <summary>The HUD panel: a UIHider with two floppy and three nono overlay digits.</summary>
    UIHider AddHud()
    {
        GameObject go = NewObject("HUD");
        hud = go.AddComponent<UIHider>();
        hudDigits = new overlay[5];
        for (int i = 0; i < 5; i++)
        {
            overlay digit = NewRenderer("Digit" + i, go.transform).gameObject.AddComponent<overlay>();
            digit.symbols = digits;
            digit.type = i < 2 ? SymbolType.floppy : SymbolType.nonocube;
            digit.digit = i < 2 ? i : i - 2;
            hudDigits[i] = digit;
        }
        return hud;
    }

    /// <summary>The pause menu with the renderers and digit textures it switches; the HUD digits are its guiElements.</summary>
    PauseMenu AddPauseMenu()
    {
        Transform parent = NewObject("PauseMenu").transform;
        pauseMenu = parent.gameObject.AddComponent<PauseMenu>();
        Renderer[] gui = new Renderer[hudDigits.Length];
        for (int i = 0; i < gui.Length; i++)
        {
            gui[i] = hudDigits[i].GetComponent<Renderer>();
        }
        pauseMenu.guiElements = gui;
        pauseMenu.pauseBackgroundElements = NewRenderers("Background", 1, parent);
        pauseMenu.pauseMenuFloppysCollected = NewRenderers("FloppyCollected", 10, parent);
        pauseMenu.pauseMenuFloppysNotCollected = NewRenderers("FloppyNotCollected", 10, parent);
        pauseMenu.pauseMenuNonos = NewRenderer("Nonos", parent);
        pauseMenu.pauseMenuFloppyDigits = NewRenderers("FloppyDigit", 3, parent);
        pauseMenu.pauseMenuNonoDigits = NewRenderers("NonoDigit", 4, parent);
        pauseMenu.pauseMenuJinjosCollected = NewRenderers("JinjoCollected", 5, parent);
        pauseMenu.pauseMenuJinjosNotCollected = NewRenderers("JinjoNotCollected", 5, parent);
        pauseMenu.pointer = NewRenderer("Pointer", parent);
        pauseMenu.pointer.transform.localPosition = new Vector3(-0.3f, 0.26f, 1f);
        pauseMenu.pauseMenuBackground = NewRenderer("MenuBackground", parent);
        pauseMenu.pauseMenuConfirm = NewRenderer("Confirm", parent);
        pauseMenu.xCheckboxUncheck = NewRenderer("XUncheck", parent);
        pauseMenu.xCheckboxCheck = NewRenderer("XCheck", parent);
        pauseMenu.yCheckboxUncheck = NewRenderer("YUncheck", parent);
        pauseMenu.yCheckboxCheck = NewRenderer("YCheck", parent);
        pauseMenu.digits = digits;
        pauseMenu.header = NewRenderers("Header", 12, parent);
        pauseMenu.loadingScreenOverworld = NewRenderer("LoadingScreen", parent, false);
        return pauseMenu;
    }

    /// <summary>
    /// The player at start (its feet): UserPlayer with its broad CollisionObject, a body renderer as
    /// visualRepresentation, UserAnimationStateMachine, two footscript feet, and the probe child with
    /// CollisionProvider and its capsule 0.57 above; absoluteZero 20 below the start.
    /// </summary>
    public UserPlayer AddPlayer(Vector3 start)
    {
        GameObject go = NewObject("Player");
        go.transform.position = start;
        // The broad volume GameManager.initFilter picks tiles with: a sphere of 2.5 around the feet
        // covers the probe (up to 1.14 above them) and a frame's trial moves (1 sideways, 0.9 down,
        // 0.6 up).
        CollisionObject broad = go.AddComponent<CollisionObject>();
        broad.type = CollisionType.Sphere;
        broad.radius = 2.5f;
        player = go.AddComponent<UserPlayer>();
        player.collisionObject = broad;
        player.absoluteZero = start.y - 20f;
        animation = go.AddComponent<UserAnimationStateMachine>();

        Renderer body = NewRenderer("Body", go.transform);
        body.transform.localPosition = new Vector3(0f, 0.6f, 0f);
        player.visualRepresentation = new Renderer[] { body };

        feet = new footscript[2];
        for (int i = 0; i < 2; i++)
        {
            footscript foot = NewRenderer("Foot" + i, go.transform).gameObject.AddComponent<footscript>();
            foot.restingPosition = new Vector3(i == 0 ? -0.15f : 0.15f, 0.1f, 0f);
            foot.initialdirection = i;
            foot.transform.localPosition = foot.restingPosition;
            feet[i] = foot;
        }

        GameObject probeObject = NewObject("CollisionProbe", go.transform);
        // Unity's capsule (height 2, radius 0.5) scaled to 1.14 high and 0.3 round: its foot is
        // the player's position.
        probeObject.transform.localPosition = new Vector3(0f, 0.57f, 0f);
        probeObject.transform.localScale = new Vector3(0.6f, 0.57f, 0.6f);
        CollisionObject capsule = probeObject.AddComponent<CollisionObject>();
        capsule.type = CollisionType.Capsule;
        probe = probeObject.AddComponent<CollisionProvider>();
        probe.collisionObject = capsule;
        player.collisionProvider = probe;
        player.collisionChecker = probeObject.transform;
        return player;
    }

    /// <summary>
    /// The camera behind the player: Camera, CameraScript and its own CollisionObject; beside it the
    /// CamFollower box that spans camera to player.
    /// </summary>
    public CameraScript AddCamera()
    {
        GameObject go = NewObject("Main Camera");
        go.transform.position = player.transform.position + new Vector3(0f, 3f, -7f);
        go.AddComponent<Camera>();
        go.AddComponent<CollisionObject>().type = CollisionType.Box;
        camera = go.AddComponent<CameraScript>();

        GameObject follower = NewObject("CamFollower");
        follower.AddComponent<CollisionObject>().type = CollisionType.Box;
        camFollower = follower.AddComponent<CamFollower>();
        return camera;
    }

    /// <summary>
    /// A tile from TilePrefab, made as GameManager.generateMap makes one: Instantiate at position,
    /// then scale, rotation, initialiseBox. Outside the demo level it registers itself in its Start.
    /// </summary>
    public Tile AddTile(Vector3 position, Vector3 scale, Quaternion rotation)
    {
        Tile tile = Object.Instantiate(tilePrefab, position, Quaternion.Euler(new Vector3())).GetComponent<Tile>();
        tile.transform.localScale = scale;
        tile.transform.localRotation = rotation;
        tile.GetComponent<CollisionObject>().initialiseBox();
        return tile;
    }

    public Tile AddTile(Vector3 position, Vector3 scale)
    {
        return AddTile(position, scale, Quaternion.identity);
    }
}
