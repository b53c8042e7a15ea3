/*
 * Acts as the scene's singleton controller. It spawns the player and, optionally, a ball that
 * follows the player, then builds one heart icon per health point, and it moves the game from the
 * ready state to playing and then to over. Each frame it handles pause, the start click, the level
 * countdown that triggers the final wave, reload on game over, multiplier decay, the mouse
 * pointer, right-click movement targets and invincibility. Damage removes hearts and ends the game
 * at zero. AddScore applies a multiplier capped at 32, and the high score is kept in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no checks, so other scripts can read it from their Start onward.
    /// </summary>
    static GameManager instance;
    [SerializeField]
    Transform spawnPoint;
    [SerializeField]
    Ball ballPfb;
    [SerializeField]
    ProCamera2D camera2d;
    public bool canDestroyBullet;
    public bool canBackBullet;
    public bool startCreateBall;
    [SerializeField]
    GameObject heartPfb;
    [SerializeField]
    GameObject heartBreakParticle;
    [SerializeField]
    Transform heartsPoint;
    List<GameObject> hearts;
    /// <summary>
    /// Seconds of play left before the final wave.
    /// </summary>
    public float timer=10;
    gameStates gameState;
    Ball currentBall;
    public float speed;
    public float acceleration;
    public float attackSpeed;
    public float racketSize;
    public float ballShootSpeed;
    public float ballMaxSpeed;
    public float ballMinSpeed;
    public float ballAcc;
    public int maxHealth;
    public float invincibleTime;
    public float chargePowerTime;
    [HideInInspector]
    public bool isPausing;
    float invincibleTimer;
    int health;

    /// <summary>
    /// Ranges from 1 to 32 and drops back to 1 when the multiplier timer runs out.
    /// </summary>
    int ScoreMulti = 1;
    [SerializeField]
    Player playerPfb;
    Player player;
    SettingManager settingManager;
    LayerManager layerManager;
    TimeManager timeManager;
    [SerializeField]
    GameObject pointer;
    [SerializeField]
    GameObject playerDamageParticle;
    LevelInfo levelInfo;
    [SerializeField]
    Canvas canvas;
    [SerializeField]
    Canvas canvasHUD;
    [SerializeField]
    Canvas canvasOver;
    [SerializeField]
    Canvas canvasPause;
    [SerializeField]
    Text timeText;
    public static GameManager Instance { get => instance; }
    [SerializeField]
    public ProCamera2D Camera2d { get => camera2d; }

    public gameStates GameState { get => gameState;  }
    public Ball CurrentBall { get => currentBall; }
    public Player Player { get => player; }
    public SettingManager SettingManager { get => settingManager; }
    public LayerManager LayerManager { get => layerManager; }
    public TimeManager TimeManager { get => timeManager; }
    Vector3 pointerPosition;
    public Vector3 PointerPosition { get => pointerPosition; }
    public LevelInfo LevelInfo { get => levelInfo; }

    [HideInInspector]
    public int score;
    public Text scoreText;
    float scoreMultiTimer;
    public float scoreMultiTime;
    public Text scoreMultiText;
    public Image multiRing;

    public Text overScoreText;
    public Text overHighScoreText;

    public GameObject intro;
    public GameObject introParticle;
    public PostProcessingProfile postProcessingProfile;
    private void Awake()
    {
        instance = this;
        layerManager = GetComponent<LayerManager>();
        timeManager = GetComponent<TimeManager>();
        settingManager = GetComponent<SettingManager>();
        camera2d.transform.SetParent(transform);
        canvas.worldCamera = camera2d.GetComponent<Camera>();
        canvasHUD.worldCamera = camera2d.GetComponent<Camera>();
        canvasOver.worldCamera = camera2d.GetComponent<Camera>();
        // The player is spawned first because the following ball and the camera target both use
        // it.
        SpawnPlayer(spawnPoint);
        score = 0;
        scoreText.text = score.ToString();
        if (startCreateBall)
        {
            SpawnBall().StartFollowPlayer();
            currentBall.transform.SetParent(transform);
        }
        camera2d.AddCameraTarget(player.transform);
        player.transform.SetParent(transform);
        health = maxHealth;
        hearts = new List<GameObject>();
        // Hearts are spaced 3.8 units apart, so index 2 sits 7.6 units right of heartsPoint.
        // Damage removes the heart at the current health index, which is the rightmost one left.
        for (int i = 0; i < maxHealth; i++)
        {
            hearts.Add(Instantiate(heartPfb, heartsPoint.position + Vector3.right * 3.8f * i, heartsPoint.transform.rotation));
            hearts[i].transform.SetParent(heartsPoint);
        }
        // Starts the game unpaused with a hidden, locked cursor. Level info must be supplied
        // before the first click, since starting play uses it.
        EndPause();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPausing)
        {
            // The cursor is re-locked every frame while not paused.
            Cursor.lockState = CursorLockMode.Locked;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPausing)
            {

                EndPause();
            }
            else
            {

                Pause();
            }
        }
        if (gameState == gameStates.ready)
        {
            if (Input.GetMouseButtonDown(0))
            {
                TransToPlayingState();
            }
        }
        if (gameState == gameStates.playering)
        {

            if (timer > 0)
            {
                // MoveTowards stops exactly at 0, so ToFinalWave runs once, on the frame the timer
                // reaches zero.
                timer = Mathf.MoveTowards(timer, 0, Time.deltaTime);
                // The cast truncates, so 9.7 shows as 9 and the last second shows as 0.
                timeText.text = ((int)timer).ToString();
                if (timer == 0)
                {
                    levelInfo.ToFinalWave();
                }
            }
        }
        if (gameState == gameStates.over)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                // Reloads the scene at build index 0.
                SceneManager.LoadScene(0);
            }
        }
        // Decays in every state. On reaching zero the multiplier resets.
        scoreMultiTimer = Mathf.MoveTowards(scoreMultiTimer, 0, Time.deltaTime);
        if (scoreMultiTimer == 0)
        {
            ScoreMulti = 1;
        }
        scoreMultiText.text = "X" + ScoreMulti.ToString();
        // Gives the ring the fraction of time left, so 1.5 of 3 seconds gives 0.5.
        multiRing.material.SetFloat("_CutValue", scoreMultiTimer / scoreMultiTime);
        UpdatePointerPosition();
        pointer.transform.position = pointerPosition;

        if (Input.GetMouseButtonDown(1))
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A miss leaves the target where it was.
            if (Physics.Raycast(ray, out hit, 400, LayerManager.GroundLayer))
            {
                player.SetTargetPosition(hit.point);
            }
        }
        if (invincibleTimer > 0)
        {
            invincibleTimer = Mathf.MoveTowards(invincibleTimer, 0, Time.deltaTime);
        }
    }

    Player SpawnPlayer(Transform _spawnPoint)
    {
        player = Instantiate(playerPfb, _spawnPoint.position, _spawnPoint.rotation);
        return player;
    }
    Ball SpawnBall()
    {
        if (currentBall != null)
        {
            Destroy(currentBall.gameObject);
        }
        currentBall = Instantiate(ballPfb);
        return currentBall;
    }
    void GiveBallToPlayer()
    {
        currentBall.StartFollowPlayer();
    }
    void UpdatePointerPosition()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The hit result is not checked. On a miss the default hit point is zero, so the pointer
        // goes to the origin.
        Physics.Raycast(ray, out hit, 400, LayerManager.Grid);
        pointerPosition = hit.point;
    }

    public void Damage(int _damage)
    {
        // Hits are ignored while invincible, after death or outside the playing state. One call of
        // any size grants a single invincibility window.
        if (health > 0 && invincibleTimer <= 0 && gameState == gameStates.playering)
        {
            invincibleTimer = invincibleTime;
            // Each point of damage removes the last remaining heart; health stops at zero.
            for (int i = 0; i < _damage && health > 0; i++)
            {
                health--;
                // After the decrement, health indexes the last remaining heart. Health 3 with
                // damage 2 removes hearts 2 and 1.
                Instantiate(heartBreakParticle, hearts[health].transform.position, hearts[health].transform.rotation);
                Destroy(hearts[health]);
            }
            Instantiate(playerDamageParticle, player.transform.position + Vector3.up*0.5f, player.transform.rotation);
            ProCamera2DShake.Instance.Shake("HitShake");
            if (health <= 0)
            {
                player.Dead();
                TransToOverState();
            }
        }
    }

    public void SetLevelInfoAndStart(LevelInfo _levelInfo)
    {
        // Only stores the level info. Play starts later, on the first click.
        levelInfo = _levelInfo;
    }

    public void TransToPlayingState()
    {
        intro.SetActive(false);
        Instantiate(introParticle, intro.transform.position, transform.rotation);
        // The first wave is created at the moment play begins.
        levelInfo.CreateNewWave();
        gameState = gameStates.playering;
        canvasHUD.GetComponent<CanvasGroup>().alpha = 1;
    }
    public void TransToOverState()
    {
        gameState = gameStates.over;
        overScoreText.text = score.ToString();
        // Saving runs before the high score is read, so a new record shows as the high score.
        SaveData();
        overScoreText.text = score.ToString();
        overHighScoreText.text = GetHighScore().ToString();

        canvasOver.GetComponent<CanvasGroup>().alpha = 1;
        canvasHUD.GetComponent<CanvasGroup>().alpha = 0;
    }

    public void AddScore(int baseScore)
    {
        if (gameState == gameStates.playering)
        {
            // The multiplier rises before it is applied, so the first kill after a reset scores
            // double: 10 becomes 20.
            AddMulti();
            score += baseScore * ScoreMulti;

            scoreText.text = score.ToString();
        }
    }
    void AddMulti()
    {
        ScoreMulti++;
        if (ScoreMulti>32)
        {
            ScoreMulti = 32;
        }
        scoreMultiTimer = scoreMultiTime;
    }

    void SaveData()
    {
        // A missing key counts as 0, so the first positive score is saved.
        int high = 0;
        if (PlayerPrefs.HasKey("HighScore"))
        {
            high = PlayerPrefs.GetInt("HighScore");
        }
        if (score>high)
        {
            PlayerPrefs.SetInt("HighScore", score);
        }
    }

    int GetHighScore()
    {
        // PlayerPrefs.GetInt returns 0 when the key is absent.
        return PlayerPrefs.GetInt("HighScore");
    }

     /// <summary>
     /// Shows the pause canvas, pauses through the time manager, turns on depth of field in the
     /// profile and frees the cursor. EndPause undoes each of these.
     /// </summary>
     public  void Pause()
    {
        isPausing = true;
        this.canvasPause.gameObject.SetActive(true);
        this.timeManager.StartPause();
        this.postProcessingProfile.depthOfField.enabled= true;

        Cursor.visible =true;
        Cursor.lockState = CursorLockMode.None;
    }
    public  void EndPause()
    {
        isPausing = false;
        this.canvasPause.gameObject.SetActive(false);
        this.timeManager.EndPause();
        this.postProcessingProfile.depthOfField.enabled = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
