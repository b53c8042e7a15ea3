using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host: builds the scene in code, as the scene file and prefabs would hold it, registers it as
/// scene 0, and plays it from typed commands at 50 frames a second.
/// </summary>
public class Game
{
    public const float FrameTime = 0.02f;
    SettingManager settingManager;
    Transform heartsPoint;
    GameObject pointer;
    Text timeText, scoreText, scoreMultiText, overScoreText, overHighScoreText, senstivityText;
    Slider senstivitySlider;
    Toggle aoToggle, ssrToggle;
    Image multiRing;
    CanvasGroup hudGroup, overGroup;
    PostProcessingProfile profile;
    PlayableGraph timeline;

    public Game()
    {
        Engine.Reset();
        Engine.RegisterScene(0, Build);
        Engine.LoadScene(0);
    }

    void Build()
    {
        string[] layers = { "Player", "Ball", "Enemy", "Bullet", "BackedBullet", "Wall", "BackWall", "Ground", "Grid" };
        layers.CopyTo(LayerMask.names, 8);

        // The arena: ground top at y 0, the far wall ahead at +z, the back wall behind the player.
        Box("Ground", "Ground", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 30));
        Box("Grid", "Grid", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 30));
        Box("LeftWall", "Wall", new Vector3(-10.5f, 9.5f, 0), new Vector3(1, 20, 32));
        Box("RightWall", "Wall", new Vector3(10.5f, 9.5f, 0), new Vector3(1, 20, 32));
        Box("FarWall", "Wall", new Vector3(0, 9.5f, 15.5f), new Vector3(22, 20, 1));
        Box("BackWall", "BackWall", new Vector3(0, 9.5f, -15.5f), new Vector3(22, 20, 1));

        var cameraObject = new GameObject("Camera");
        cameraObject.transform.position = new Vector3(0, 30, 0);
        cameraObject.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        cameraObject.AddComponent<Camera>();
        var camera2d = cameraObject.AddComponent<ProCamera2D>();
        cameraObject.AddComponent<ProCamera2DShake>();

        // Prefabs.
        var bulletObject = Body("Bullet", "Bullet", 0.3f, 1, false);
        bulletObject.GetComponent<Rigidbody>().useGravity = false;
        var bullet = Set(bulletObject.AddComponent<Bullet>(), ("maxSpeed", 30f), ("deadParticle", Blank("BulletDeadParticle")));

        var enemyObject = Body("Enemy", "Enemy", 1, 0, true);
        var renderer = enemyObject.AddComponent<Renderer>();
        renderer.sharedMaterials = new[] { new Material() };
        Set(enemyObject.AddComponent<Enemy>(), ("deadParticle", Blank("EnemyDeadParticle")), ("damageParticle", Blank("EnemyDamageParticle")),
            ("renderer", renderer), ("emiName", "_EmissionColor"), ("emiColor", new Color(1, 0.2f, 0.2f)), ("emiIntensity", 2f), ("hitCoolSpeed", 4f));
        Set(enemyObject.AddComponent<EnemyMove>(), ("moveSpeed", 1.5f), ("moveMinTime", 0.5f), ("moveMaxTime", 1.5f), ("stopTime", 1f), ("acc", 10f));
        Set(enemyObject.AddComponent<EnemyAim>(), ("AimSpeed", 180f));
        Set(enemyObject.AddComponent<EnemyGun>(), ("maxCharge", 3), ("minChargeTime", 1.5f), ("maxChargeTime", 3f), ("shootTime", 0.3f),
            ("bullet", bullet), ("bulletDamage", 10), ("bulletSpeed", 8f),
            ("muzzle", new[] { Child(enemyObject, "MuzzleLeft", new Vector3(-0.3f, 0.5f, 0.9f)), Child(enemyObject, "MuzzleRight", new Vector3(0.3f, 0.5f, 0.9f)) }));

        var playerObject = Body("Player", "Player", 1, 0, true);
        var racket = Child(playerObject, "Racket", new Vector3(0.6f, 0.5f, 0));
        Set(Child(playerObject, "Ribbon", new Vector3(0, 0.5f, -0.5f)).gameObject.AddComponent<Jiggle>(),
            ("parent", playerObject.transform), ("maxDistance", 1f), ("accByDistance", 1f), ("velocityLose", 0.9f));
        var player = Set(playerObject.AddComponent<Player>(), ("ballPoint", Child(playerObject, "BallPoint", new Vector3(0, 0.5f, 1.2f))),
            ("racketAnimator", racket.gameObject.AddComponent<Animator>()), ("racketTrail", racket.gameObject.AddComponent<TrailRenderer>()),
            ("waveHitParticle", Blank("WaveHitParticle")), ("deadParticle", Blank("PlayerDeadParticle")), ("readyParticle", Blank("ReadyParticle")),
            ("chargeParticle", Child(playerObject, "ChargeParticle", Vector3.zero).gameObject.AddComponent<ParticleSystem>()),
            ("waveAudioSource", playerObject.AddComponent<AudioSource>()), ("waveClips", new[] { new AudioClip(), new AudioClip() }));

        var ballObject = Body("Ball", "Ball", 0.5f, 0.8f, false);
        ballObject.GetComponent<Rigidbody>().isKinematic = true;
        var ball = Set(ballObject.AddComponent<Ball>(), ("hitWallParticle", Blank("HitWallParticle")));

        var heart = Blank("Heart");
        heart.AddComponent<BillBoard>();

        var facePlayer = Quaternion.Euler(new Vector3(0, 180, 0));
        GameObject Wave(string name, params float[] xz)
        {
            var wave = Blank(name);
            for (int i = 0; i < xz.Length; i += 2)
            {
                Object.Instantiate(enemyObject, new Vector3(xz[i], 0, xz[i + 1]), facePlayer).transform.SetParent(wave.transform);
            }
            return wave;
        }

        // The scene's UI.
        var canvas = Add<Canvas>("Canvas");
        var canvasHUD = Add<Canvas>("CanvasHUD");
        hudGroup = canvasHUD.gameObject.AddComponent<CanvasGroup>();
        hudGroup.alpha = 0;
        var canvasOver = Add<Canvas>("CanvasOver");
        overGroup = canvasOver.gameObject.AddComponent<CanvasGroup>();
        overGroup.alpha = 0;
        var canvasPause = Add<Canvas>("CanvasPause");
        timeText = Add<Text>("TimeText");
        scoreText = Add<Text>("ScoreText");
        scoreMultiText = Add<Text>("ScoreMultiText");
        overScoreText = Add<Text>("OverScoreText");
        overHighScoreText = Add<Text>("OverHighScoreText");
        senstivityText = Add<Text>("SenstivityText");
        senstivitySlider = Add<Slider>("SenstivitySlider");
        aoToggle = Add<Toggle>("AOToggle");
        ssrToggle = Add<Toggle>("SSRToggle");
        multiRing = Add<Image>("MultiRing");
        multiRing.material = new Material();
        var intro = new GameObject("Intro");
        pointer = new GameObject("Pointer");
        var spawnPoint = new GameObject("SpawnPoint").transform;
        spawnPoint.position = new Vector3(0, 0, -10);
        heartsPoint = new GameObject("HeartsPoint").transform;
        heartsPoint.position = new Vector3(-8, 5, 12);
        profile = new PostProcessingProfile();

        var managerObject = new GameObject("GameManager");
        var layerManager = managerObject.AddComponent<LayerManager>();
        layerManager.Enemylayer = LayerMask.GetMask("Enemy");
        layerManager.WallLayer = LayerMask.GetMask("Wall");
        layerManager.GroundLayer = LayerMask.GetMask("Ground");
        layerManager.BackWallLayer = LayerMask.GetMask("BackWall");
        layerManager.BallLayer = LayerMask.GetMask("Ball");
        layerManager.BulletLayer = LayerMask.GetMask("Bullet");
        layerManager.Grid = LayerMask.GetMask("Grid");
        managerObject.AddComponent<TimeManager>();
        settingManager = Set(managerObject.AddComponent<SettingManager>(), ("senstivityText", senstivityText), ("senstivitySlider", senstivitySlider),
            ("AOToggle", aoToggle), ("SSRToggle", ssrToggle));
        Set(managerObject.AddComponent<LevelInfo>(), ("waves", new[] { Wave("Wave1", -3, 5, 3, 5), Wave("Wave2", -4, 8, 0, 6, 4, 8) }),
            ("finalWave", Wave("FinalWave", -5, 10, 0, 12, 5, 10)));
        Set(managerObject.AddComponent<GameManager>(), ("spawnPoint", spawnPoint), ("ballPfb", ball), ("camera2d", camera2d), ("heartPfb", heart),
            ("heartBreakParticle", Blank("HeartBreakParticle")), ("heartsPoint", heartsPoint), ("playerPfb", player), ("pointer", pointer),
            ("playerDamageParticle", Blank("PlayerDamageParticle")), ("canvas", canvas), ("canvasHUD", canvasHUD), ("canvasOver", canvasOver),
            ("canvasPause", canvasPause), ("timeText", timeText), ("canBackBullet", true), ("startCreateBall", true), ("timer", 60f),
            ("speed", 5f), ("acceleration", 10f), ("attackSpeed", 2f), ("racketSize", 2f), ("ballShootSpeed", 15f), ("ballMaxSpeed", 20f),
            ("ballMinSpeed", 8f), ("ballAcc", 10f), ("maxHealth", 3), ("invincibleTime", 1f), ("chargePowerTime", 1f), ("scoreText", scoreText),
            ("scoreMultiTime", 3f), ("scoreMultiText", scoreMultiText), ("multiRing", multiRing), ("overScoreText", overScoreText),
            ("overHighScoreText", overHighScoreText), ("intro", intro), ("introParticle", Blank("IntroParticle")), ("postProcessingProfile", profile));

        // The timeline, played from the scene's start: the intro joins the camera targets, then leaves.
        var track = new PC2DAddOrRemoveCameraTargetTrack();
        AddClip(track, 0.5, PC2DAction.Add, intro.transform);
        AddClip(track, 3, PC2DAction.Remove, intro.transform);
        timeline = PlayableGraph.Create();
        var clips = track.GetClips().ToList();
        var mixer = track.CreateTrackMixer(timeline, managerObject, clips.Count);
        for (int i = 0; i < clips.Count; i++)
        {
            timeline.Connect(((PlayableAsset)clips[i].asset).CreatePlayable(timeline, managerObject), 0, mixer, i);
        }
    }

    static void AddClip(PC2DAddOrRemoveCameraTargetTrack track, double start, PC2DAction action, Transform target)
    {
        var clip = track.CreateClip<PC2DAddOrRemoveCameraTargetClip>();
        clip.start = start;
        var asset = (PC2DAddOrRemoveCameraTargetClip)clip.asset;
        asset.template.action = action;
        asset.template.cameraTarget = target;
    }

    static GameObject Box(string name, string layer, Vector3 position, Vector3 size, float bounciness = 0)
    {
        var box = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
        box.transform.position = position;
        var collider = box.AddComponent<Collider>();
        collider.size = size;
        collider.bounciness = bounciness;
        return box;
    }

    // A prefab with a rigidbody and a cube collider, standing on its root when onGround.
    static GameObject Body(string name, string layer, float size, float bounciness, bool onGround)
    {
        var body = Engine.Prefab(Box(name, layer, Vector3.zero, new Vector3(size, size, size), bounciness));
        body.GetComponent<Collider>().center = new Vector3(0, onGround ? size / 2 : 0, 0);
        body.AddComponent<Rigidbody>();
        return body;
    }

    // Particles and art are blank placeholders.
    static GameObject Blank(string name) => Engine.Prefab(new GameObject(name));

    static Transform Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent.transform);
        child.localPosition = localPosition;
        return child;
    }

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    // Sets serialized fields by name, private ones included, as the scene file does.
    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
        return target;
    }

    public void Frame()
    {
        Engine.Step(FrameTime);
        timeline.Evaluate(Time.deltaTime);
    }

    public void Wait(float seconds)
    {
        for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
        {
            Frame();
        }
    }

    // Runs one typed command; false once the game has quit.
    public bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "wait":
                    Wait(Number(words, 1));
                    Console.WriteLine(Status());
                    break;
                case "mouse":
                    Input.SetAxis("Mouse X", Number(words, 1));
                    Input.SetAxis("Mouse Y", Number(words, 2));
                    break;
                case "point":
                    Input.mousePosition = new Vector3(Number(words, 1), Number(words, 2), 0);
                    break;
                case "click":
                case "rclick":
                    Input.PressMouseButton(words[0] == "click" ? 0 : 1);
                    Frame();
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                    Frame();
                    break;
                case "slider":
                    senstivitySlider.value = Number(words, 1);
                    settingManager.UpdateSenstivityFromSlider();
                    break;
                case "ao":
                    aoToggle.isOn = OnOff(words);
                    settingManager.UpdateAOFromToggle();
                    break;
                case "ssr":
                    ssrToggle.isOn = OnOff(words);
                    settingManager.UpdateSSRFromToggle();
                    break;
                case "resume":
                    GameManager.Instance.EndPause();
                    break;
                case "quit":
                    GameManager.Instance.Quit();
                    break;
                case "status":
                    Console.WriteLine(Status());
                    break;
                default:
                    throw new FormatException("unknown command");
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("error: " + line + ": " + e.Message);
        }
        return !Engine.QuitRequested;
    }

    static float Number(string[] words, int index) => float.Parse(words[index], CultureInfo.InvariantCulture);

    static bool OnOff(string[] words) => words[1] == "on" || (words[1] == "off" ? false : throw new FormatException("on or off"));

    public string Status()
    {
        var manager = GameManager.Instance;
        var status = FormattableString.Invariant($"t={Time.time:F2} state={manager.GameState} timer={timeText.text} score={scoreText.text} ") +
            FormattableString.Invariant($"multi={scoreMultiText.text} ring={multiRing.material.GetFloat("_CutValue"):F2} hearts={heartsPoint.childCount} ") +
            $"player={manager.Player.transform.position} ball={manager.CurrentBall.transform.position} pointer={pointer.transform.position} " +
            $"enemies={Object.FindObjectsOfType<Enemy>().Length} bullets={Object.FindObjectsOfType<Bullet>().Length} paused={manager.isPausing} " +
            FormattableString.Invariant($"timeScale={Time.timeScale} cursor={(Cursor.visible ? "visible" : "hidden")},{Cursor.lockState} sens={senstivityText.text} ") +
            $"ao={profile.ambientOcclusion.enabled} ssr={profile.screenSpaceReflection.enabled} dof={profile.depthOfField.enabled} " +
            $"targets={ProCamera2D.Instance.CameraTargets.Count} intro={manager.intro.activeSelf} hud={hudGroup.alpha}";
        return overGroup.alpha == 1 ? status + $" over={overScoreText.text}/{overHighScoreText.text}" : status;
    }
}
