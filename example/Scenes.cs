/*
 * Builds each scene of the game in code and lets the host press UI buttons and read the screen.
 * Register maps the names Logo, Game and Level to builder methods, which SceneManager runs when
 * that scene loads. The builders make objects through Obj, colliders through Box and game scripts
 * through Add, which writes named fields by reflection. Objects passed through Engine.Prefab are
 * taken out of the running scene, so only their copies act. Click finds an active object by name
 * and invokes a public method on the first of its scripts that has one, and Describe reduces the
 * screen to the time, the game state and the texts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, placed in code as the scene files would place them, and the UI's button clicks.
/// Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer of walkable ground. Every stepMask below is built as 1 &lt;&lt; GroundLayer, so
    /// changing it moves the ground objects and the masks that test for them together.
    /// </summary>
    public const int GroundLayer = 8;

    /// <summary>
    /// Stores the builders without running them; each runs only when SceneManager loads its name,
    /// so Register must come before the first LoadScene.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Logo", BuildLogo);
        SceneManager.Register("Game", BuildGame);
        SceneManager.Register("Level", BuildLevel);
    }

    static void BuildLogo()
    {
        Add<Logo>(Obj("Logo"), "delay", 3f, "scene", "Game");
    }

    static void BuildGame()
    {
        Add<PrefsController>(Obj("PrefsController"));
        Add<SocialManager>(Obj("SocialManager"));
        // The object is made here, but its GameManager script is added last, because that call
        // hands it references to objects built in between.
        GameObject manager = Obj("GameManager");

        // Player sits on layer 0, outside stepMask, whose only layer is GroundLayer.
        GameObject player = Obj("Player", 0, 0.5f, 2, null, "Player");
        // With X position and all rotation frozen, the body moves only in Y and Z, the axes the
        // pieces are laid out along.
        player.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        Box(player, Vector3.one, false);
        player.AddComponent<AudioSource>();
        // Eyes is a root object, not a child of Player.
        GameObject eyes = Obj("Eyes", 0, -1.09f, 2);
        Obj("EyesModel", 0, 0, 0, eyes.transform).AddComponent<Animator>();
        GameObject canvas = Obj("Canvas");
        // Eighteen skin models, Skin1 to Skin18, all children of Player.
        GameObject[] skinModels = Enumerable.Range(1, 18).Select(i => Obj("Skin" + i, 0, 0, 0, player.transform)).ToArray();
        // (LayerMask)(1 << 8) is the mask 256, which selects GroundLayer alone. The groundParticle
        // object is turned into a prefab, so it never runs itself.
        Add<PlayerController>(player,
            "moveSpeed", 8f, "jumpForce", 8f, "gravityForce", 20f, "stepRadius", 0.3f, "groundCheckLength", 0.25f,
            "stepMask", (LayerMask)(1 << GroundLayer), "dashForce", 2f, "dashDistance", 3f, "eyes", eyes.transform,
            "groundParticle", Engine.Prefab(Obj("GroundParticle")),
            "particleTrail", Obj("Trail", 0, 0, 0, player.transform).AddComponent<ParticleSystem>(),
            "shieldGO", Obj("Shield", 0, 0, 0, player.transform, active: false),
            "botaGO", Obj("Boots", 0, 0, 0, player.transform, active: false),
            "slowGO", Obj("Slow", 0, 0, 0, player.transform, active: false),
            "dashSFX", Clip("dash"), "deathSFX", Clip("death"), "jumpSFX", Clip("jump"), "landingSFX", Clip("landing"),
            "walkSFX", Clip("walk"), "accelerateSFX", Clip("accelerate"), "loseShieldSFX", Clip("loseShield"));
        // skinSprites and lockedSkin each hold 19 entries, indexed 0 to 18.
        Add<Skins>(player, "skins", skinModels,
            "currentSkinImg", Obj("CurrentSkin", 0, 0, 0, canvas.transform).AddComponent<Image>(),
            "skinSprites", Enumerable.Range(0, 19).Select(i => new Sprite { name = "skin" + i }).ToArray(),
            "lockedSkin", Enumerable.Range(0, 19).Select(i => Obj("Lock" + i, 0, 0, 0, canvas.transform)).ToArray());

        GameObject cam = Obj("Main Camera", 0, 4, -4);
        cam.AddComponent<Animation>();
        cam.AddComponent<AudioSource>();
        // The AudioListener must exist before the GameManager call below, which fetches it with
        // GetComponent. The Camera component itself is only added inside that call.
        cam.AddComponent<AudioListener>();
        Add<Follow>(cam, "objectToFollow", player, "speedZ", 5f, "speedY", 2f, "stepZ", -6f, "stepY", 3.5f);
        // The fog is parented to the camera, so it keeps its offset of 2 up and 30 ahead as the
        // camera moves.
        Add<StuckBackgroundFog>(Obj("Fog", 0, 2, 30, cam.transform));

        // The two start pieces are active and lie at z 0 and z 30, one piece length apart. The
        // four pieces built after them are inactive and are handed to Maze as normalPieces.
        GameObject start = Piece("Start", 0, true);
        Coins(start, 8, 10, 12);
        // RobotEyesLight is a root object. It lands on the same world spot as the robot only
        // because Start sits at the origin.
        GameObject robot = Obj("Robot", 3, 0.5f, 20, start.transform);
        Add<RobotEyes>(robot, "eyes", Obj("RobotEyesLight", 3, 1, 20));
        Enemy(start, "GroundEnemy", 22, false);
        GameObject start2 = Piece("Start2", 30, true);
        GameObject ramp = Obj("LoopRamp", 0, 0, 15, start2.transform, "Untagged", GroundLayer);
        // A height of 0.5 centred at -0.25 puts the ramp's top face at y 0, level with the
        // ground's top. It starts disabled. LoopStart lists it to enable, LoopEnd lists it to
        // disable, and Accelerate receives it as loopCollider.
        Collider rampBox = Box(ramp, new Vector3(6, 0.5f, 6), true, new Vector3(0, -0.25f, 0));
        rampBox.enabled = false;
        Add<Accelerate>(Box(Obj("Accelerate", 0, 1, 5, start2.transform), new Vector3(6, 3, 1), true).gameObject, "loopCollider", new[] { rampBox });
        Add<LoopPiece>(Box(Obj("LoopStart", 0, 0, 10, start2.transform, "Untagged", GroundLayer), new Vector3(6, 0.5f, 2), false, new Vector3(0, -0.25f, 0)).gameObject,
            "newForwardVector", Vector3.up, "collidersToEnable", new[] { rampBox }, "collidersToDisable", new Collider[0]);
        Add<LoopPiece>(Box(Obj("LoopEnd", 0, 0, 22, start2.transform, "Untagged", GroundLayer), new Vector3(6, 0.5f, 2), false, new Vector3(0, -0.25f, 0)).gameObject,
            "newForwardVector", Vector3.forward, "collidersToEnable", new Collider[0], "collidersToDisable", new[] { rampBox }, "endLoop", true);
        Enemy(start2, "FlyingEnemy", 27, true);
        GameObject coinPiece = Piece("CoinPiece", 0, false);
        Coins(coinPiece, 10, 12, 14, 16);
        GameObject enemyPiece = Piece("EnemyPiece", 0, false);
        Enemy(enemyPiece, "GroundEnemy2", 20, false);
        GameObject flyerPiece = Piece("FlyerPiece", 0, false);
        Enemy(flyerPiece, "FlyingEnemy2", 20, true);
        GameObject gapPiece = Piece("GapPiece", 0, false);
        // GapPiece gets two ground boxes instead of one. Their centres, 6.5 and 23.5, with a depth
        // of 13 span z 0 to 13 and z 17 to 30, leaving a 4-unit gap.
        Box(gapPiece.transform.Find("Ground").gameObject, new Vector3(6, 1, 13), false, new Vector3(0, -0.5f, 6.5f));
        Box(gapPiece.transform.Find("Ground").gameObject, new Vector3(6, 1, 13), false, new Vector3(0, -0.5f, 23.5f));

        // The Maze trigger sits at z 30, where Start2 begins.
        GameObject maze = Obj("Maze", 0, 1, 30);
        Box(maze, new Vector3(6, 4, 1), true);
        // The order of currentPieces, start then start2, matches their order along Z.
        Add<Maze>(maze, "easyPieces", new GameObject[0], "hardPieces", new GameObject[0],
            "normalPieces", new[] { coinPiece, enemyPiece, flyerPiece, gapPiece }, "currentPieces", new List<GameObject> { start, start2 });
        // A height of 2 centred at y -6 gives a top face at y -5. A length of 100000 spans z
        // -50000 to 50000.
        Add<DeathArea>(Box(Obj("DeathArea", 0, -6, 0), new Vector3(40, 2, 100000), true).gameObject);

        GameObject background = Obj("Background");
        // Each parallax layer n gets two transforms at height n: one at x -8, z 20 and one at x 8,
        // z -19.9.
        Transform[] Layer(int n) => new[] { Obj("Layer" + n + "a", -8, n, 20, background.transform).transform, Obj("Layer" + n + "b", 8, n, -19.9f, background.transform).transform };
        Add<BackgroundParallax>(background, "obj1", Layer(1), "obj2", Layer(2), "obj3", Layer(3),
            "speed1", 0.05f, "speed2", 0.1f, "speed3", 0.2f, "zInit", 100f, "zEnd", -20f, "playerRig", player.GetComponent<Rigidbody>());

        // Only Light0 starts active.
        GameObject[] lights = { Obj("Light0"), Obj("Light1", active: false), Obj("Light2", active: false) };
        GameObject pause = Obj("PauseButton", 0, 0, 0, canvas.transform);
        GameObject endGame = Obj("EndGame", 0, 0, 0, canvas.transform, active: false);
        Add<EndGame>(endGame, "restartTime", 5f, "sliderTimer", Obj("Timer", 0, 0, 0, endGame.transform).AddComponent<Slider>(), "pause", pause);
        GameObject endGameInfo = Obj("EndGameInfo", 0, 0, 0, canvas.transform, active: false);
        Add<EndGameInfo>(endGameInfo, "coin", Text("EndCoins", endGameInfo), "score", Text("EndScore", endGameInfo),
            "kills", Text("EndKills", endGameInfo), "bestscore", Text("EndBest", endGameInfo), "pause", pause);
        GameObject tutorial = Obj("Tutorial", 0, 0, 0, canvas.transform, active: false);
        Add<Tutorial>(tutorial, "duration", 3f);
        GameObject store = Obj("StoreManager", 0, 0, 0, canvas.transform);
        // The StoreManager is kept in a variable so that UnityAdsButton and Purchaser receive this
        // same instance.
        StoreManager storeManager = Add<StoreManager>(store, "coins", Text("StoreCoins", store), "gems", Text("StoreGems", store),
            "puBoots", Text("StoreBoots", store), "puShield", Text("StoreShield", store), "pux2", Text("StoreX2", store));
        Add<UnityAdsButton>(Obj("UnityAdsButton", 0, 0, 0, endGame.transform), "storeMan", storeManager);
        GameObject purchaser = Obj("Purchaser", 0, 0, 0, canvas.transform);
        Add<Purchaser>(purchaser, "storeman", storeManager, "debug", Text("PurchaseInfo", purchaser));
        GameObject buttonSound = Obj("ButtonSound", 0, 0, 0, canvas.transform);
        Add<ButtonSound>(buttonSound, "audioSource", buttonSound.AddComponent<AudioSource>(), "audioClip", Clip("click"));
        Add<ShowLeaderboard>(Obj("ShowLeaderboard", 0, 0, 0, canvas.transform));
        Add<LoadLevelOnClick>(Obj("LoadLevelOnClick", 0, 0, 0, canvas.transform));

        // speedByTime has keys at (0, 1) and (120, 2). Describe later reads this script's state
        // field.
        Add<GameManager>(manager, "speedByTime", new AnimationCurve(new Keyframe(0, 1), new Keyframe(120, 2)), "scoreFactor", 10,
            "_player", player.GetComponent<PlayerController>(), "_cam", cam.AddComponent<Camera>(), "endGame", endGame, "endGameInfo", endGameInfo,
            "scoreText", Text("Score", canvas), "coinsText", Text("Coins", canvas), "counterText", Text("Counter", canvas),
            "dashPulseImage", Obj("DashPulse", 0, 0, 0, canvas.transform), "gameMusic", Clip("gameMusic", 120), "starMusic", Clip("starMusic", 120),
            "puShieldBtn", Obj("ShieldButton", 0, 0, 0, canvas.transform), "puBootsBtn", Obj("BootsButton", 0, 0, 0, canvas.transform),
            "pux2Btn", Obj("x2Button", 0, 0, 0, canvas.transform), "audioOnBtn", Obj("AudioOn", 0, 0, 0, canvas.transform),
            "audioOffBtn", Obj("AudioOff", 0, 0, 0, canvas.transform), "_audioListener", cam.GetComponent<AudioListener>(),
            "isLightSystem", true, "lights", lights, "goPauseBtn", pause, "tutorial", tutorial);
    }

    static void BuildLevel()
    {
        // The two level pieces become prefabs and leave the scene. The start pieces below stay in
        // it.
        var prefabs = new List<GameObject> { Engine.Prefab(LevelPiece("PieceA", 0)), Engine.Prefab(LevelPiece("PieceB", 0)) };
        // The start pieces sit at z 0 and z 20, matching pieceSize 20.
        var startPieces = new List<Piece> { LevelPiece("StartPiece", 0).GetComponent<Piece>(), LevelPiece("StartPiece2", 20).GetComponent<Piece>() };
        Add<Level>(Obj("Level"), "pieceSize", 20f, "levelPieces", prefabs, "startLevelPieces", startPieces);
        GameObject runner = Obj("Runner", 0, 0.5f, 1, null, "Player");
        Box(runner, Vector3.one, false);
        Add<Player>(runner, "rig", runner.AddComponent<Rigidbody>(), "moveSpeed", 8f, "rotationSpeed", 10f, "jumpForce", 8f,
            "stepRadius", 0.3f, "groundCheckLength", 0.25f, "stickDistance", 1.5f, "stepMask", (LayerMask)(1 << GroundLayer));
    }

    static GameObject LevelPiece(string name, float z)
    {
        GameObject piece = Obj(name, 0, 0, z);
        piece.AddComponent<Piece>();
        // A trigger 4 high centred at y 1 spans y -1 to 3. Depth 2 centred at z 1 spans z 0 to 2,
        // the piece's first two units.
        Box(piece, new Vector3(6, 4, 2), true, new Vector3(0, 1, 1));
        // Ground of depth 20 centred at z 10 spans z 0 to 20, and its top face is at y 0.
        Box(Obj("Ground", 0, 0, 0, piece.transform, "Ground", GroundLayer), new Vector3(6, 1, 20), false, new Vector3(0, -0.5f, 10));
        return piece;
    }

    /// <summary>
    /// A maze piece, 30 long, with its ground and its "NextPiece" and "RessurectPoint" children.
    /// </summary>
    static GameObject Piece(string name, float z, bool active)
    {
        // Pieces are untagged and sit on layer 0. Only their Ground child is on GroundLayer.
        GameObject piece = Obj(name, 0, 0, z, null, "Untagged", 0, active);
        GameObject ground = Obj("Ground", 0, 0, 0, piece.transform, "Ground", GroundLayer);
        // A height of 1 centred at -0.5 puts the top face at y 0. A depth of 30 centred at 15
        // spans z 0 to 30. GapPiece is skipped here, because BuildGame gives it two shorter boxes.
        if (name != "GapPiece") Box(ground, new Vector3(6, 1, 30), false, new Vector3(0, -0.5f, 15));
        // NextPiece marks the far end, at z 30.
        Obj("NextPiece", 0, 0, 30, piece.transform);
        Obj("RessurectPoint", 0, 0.5f, 2, piece.transform);
        return piece;
    }

    static void Coins(GameObject piece, params float[] zs)
    {
        foreach (float z in zs)
        {
            GameObject coin = Obj("Coin", 0, 0.5f, z, piece.transform);
            Box(coin, new Vector3(1, 1, 0.2f), true);
            // Each coin makes its own particle prefab and its own clip.
            Add<Coin>(coin, "particleFX", Engine.Prefab(Obj("CoinParticle")), "sfx", Clip("coin"));
            coin.AddComponent<RotateCoin>();
        }
    }

    /// <summary>
    /// An obstacle with a solid box and a larger trigger; a ground enemy has a Rigidbody, held in
    /// place until it is touched.
    /// </summary>
    static void Enemy(GameObject piece, string name, float z, bool flight)
    {
        // Flying enemies float at y 1.2, and ground enemies stand at y 0.5. Both are tagged
        // "Obstacle".
        GameObject enemy = Obj(name, 0, flight ? 1.2f : 0.5f, z, piece.transform, "Obstacle");
        Box(enemy, Vector3.one, false);
        // A second, trigger box of 3 by 6 by 8 surrounds the solid unit box.
        Box(enemy, new Vector3(3, 6, 8), true);
        if (!flight) enemy.AddComponent<Rigidbody>().useGravity = false;
        Obj(name + "Model", 0, 0, 0, enemy.transform).AddComponent<Animator>();
        Add<Enemy>(enemy, "jumpForce", 12f, "dieParticles", Engine.Prefab(Obj("EnemyParticle")), "sfx", Clip("enemy"), "flight", flight);
    }

    static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, string tag = "Untagged", int layer = 0, bool active = true)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        // SetParent with false keeps the local values, so x, y and z set next are relative to the
        // parent, or to the world when there is none.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        // Active state is applied last, after name, tag, layer, parent and position.
        go.SetActive(active);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger, Vector3 center = default)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    static Text Text(string name, GameObject parent)
    {
        return Obj(name, 0, 0, 0, parent.transform).AddComponent<Text>();
    }

    static AudioClip Clip(string name, float length = 0.5f)
    {
        // Clips default to 0.5 seconds. The two music clips are given 120.
        return new AudioClip(name, length);
    }

    /// <summary>
    /// Adds the script and sets its fields, private ones too, as the scene loader would.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T script = go.AddComponent<T>();
        // The field arguments are read as name, value pairs. An odd count makes fields[i + 1]
        // throw IndexOutOfRangeException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // GetField with these flags finds public and private fields declared on T, but not
            // private fields of its base classes. A name it cannot find gives null, and SetValue
            // then throws NullReferenceException. A value of the wrong type makes SetValue throw
            // ArgumentException.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
        }
        return script;
    }

    /// <summary>
    /// A UI button: the public method of a script on the active object of that name, with its one
    /// argument if given.
    /// </summary>
    public static void Click(string objectName, string method, string argument = null)
    {
        // GameObject.Find looks only at active objects, so a button on an inactive panel fails
        // here.
        GameObject go = GameObject.Find(objectName) ?? throw new ArgumentException("no active object " + objectName);
        // Scripts are tried in component order, and the first one with a matching public method is
        // invoked.
        foreach (var script in go.GetComponents<MonoBehaviour>())
        {
            // If the method is overloaded, GetMethod throws AmbiguousMatchException.
            MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (info == null) continue;
            // Only zero or one parameter is handled. A method with two or more gets no arguments,
            // and Invoke throws TargetParameterCountException.
            Type type = info.GetParameters().Length == 1 ? info.GetParameters()[0].ParameterType : null;
            // The text argument is converted to the parameter's type; for example, "3" for an int
            // parameter becomes 3. If the argument is missing, a value-type parameter makes
            // ChangeType throw InvalidCastException.
            object[] args = type == null ? null : new[] { Convert.ChangeType(argument, type, CultureInfo.InvariantCulture) };
            // Exceptions from the method arrive wrapped in TargetInvocationException. Program
            // prints their InnerException.
            info.Invoke(script, args);
            return;
        }
        throw new ArgumentException(objectName + " has no method " + method);
    }

    /// <summary>
    /// One line of what the screen shows: the time, the game state, and every Text on an active
    /// object.
    /// </summary>
    public static string Describe()
    {
        GameObject manager = GameObject.Find("GameManager");
        // No active GameManager, as in the Logo scene, shows "-".
        string state = manager ? manager.GetComponent<GameManager>().state.ToString() : "-";
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(text => text.name + ": " + text.text);
        // For example, at 90 frames in the Logo scene, with no texts, this gives "[1.50s -] ".
        return string.Format(CultureInfo.InvariantCulture, "[{0:F2}s {1}] {2}", Time.time, state, string.Join(" | ", texts));
    }
}
