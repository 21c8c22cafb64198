/*
 * Runs a game session. On wake it registers the shared instance, builds an off-screen spawn line
 * and three destroyer triggers sized from the camera, and starts a loop that ticks every 0.1
 * seconds. Each tick counts down to the next burst, which spawns cubes or bombs one after another
 * with rising pitch, and the burst size grows over time. Cubes and bombs call back into
 * TakeDamage. Once health reaches zero, the next tick shows the score panel and stops the loop.
 */
using System.Collections;
using UnityEngine;

public class GameController: MonoBehaviour
{
    //Prefabs
    public GameObject straightArrowCubePrefab;
    public GameObject diagonalArrowCubePrefab;
    public GameObject bombPrefab;

    //Launchable Settings
    [Tooltip("Max force to launch object in Y direction. Small randomization per object.")]
    [Range(0.0f, 20.0f)]
    public float verticleVelocity;
    [Tooltip("Max force to launch object in X direction. Randomized per object. (0 to horizontalForce)")]
    [Range(0.0f, 5.0f)]
    public float horizontalVelocity;
    [Tooltip("Seconds to delay between bursts of Launchables. This will be the base delay but it will also scale off number of launchables, to prevent burst overlaps.")]
    [Range(0.0f, 10.0f)]
    public float secondsBetweenBursts;
    [Tooltip("Seconds to delay between Launchables of the same burst.")]
    [Range(0.0f, 1.0f)]
    public float secondsBetweenLaunchables;

    //Other attributes
    private static GameController instance;
    /// <summary>
    /// An empty object whose X scale holds the view width and whose position holds the spawn line;
    /// GetRandomSpawnPosition reads both.
    /// </summary>
    private GameObject spawner;

    /// <summary>
    /// Reduced by the loop's time step on each tick; starting at 0.5 brings the first burst shortly
    /// after the scene loads.
    /// </summary>
    private float timeUntilNextBurst;
    /// <summary>
    /// Grows by 0.1 with each burst and scales every score added through ScoreController.
    /// </summary>
    private float scoreMultiplier = 1f;
    /// <summary>
    /// Screen width divided by height, computed once in Awake and used for sizing and for
    /// horizontal launch speed.
    /// </summary>
    private float aspectRatio;
    /// <summary>
    /// Game over is set on the step that brings this to exactly zero; see TakeDamage.
    /// </summary>
    private int health = 3;
    private bool isGameOver = false;
    /// <summary>
    /// Counts bursts completed since the burst size last grew, and is reset when it grows.
    /// </summary>
    private int numBursts = 0;
    /// <summary>
    /// The number of objects in the next burst; it only changes at the end of a finished burst.
    /// </summary>
    private int launchablesInNextBurst = 1;
    private AudioSource audioSource;


    public static GameController GetInstance() {
        return instance;
    }

    void Awake()
    {
        // Multiplying by 1f forces float division; integer division would turn 1920/1080 into 1.
        aspectRatio = Screen.width / (Screen.height * 1f);

        Input.multiTouchEnabled = false;
        timeUntilNextBurst = 0.5f;
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(this);
        }
        audioSource = GetComponent<AudioSource>();
        InitGameScene();
        // The loop is started by name so that HandleGameplay can stop it by the same name; 0.1 is
        // passed as the timeStep argument.
        StartCoroutine("GameplayLoop", 0.1f);
    }

    void Update() {
        CheckForGameExit();
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so setting Time.timeScale to 0 also halts the countdown
    /// and the bursts.
    /// </summary>
    IEnumerator GameplayLoop(float timeStep) {
        while (true) {
            HandleGameplay(timeStep);
            yield return new WaitForSeconds(timeStep);
        }
    }

    /// <summary>
    /// Spawns numLaunchables objects, secondsBetweenLaunchables apart, raising the launch sound's
    /// pitch by 0.05 each time, e.g. 1.0, 1.05, 1.10 for a burst of three.
    /// </summary>
    IEnumerator SpawnBurst(int numLaunchables) {
        var pitch = 1f;
        for (int i = 0; i < numLaunchables; i++) {
            // Rolls above 0.15 give a cube, so roughly 85% of spawns are cubes and 15% are bombs.
            if (Random.Range(0f, 1f) > 0.15f) //low probability to spawn bomb.
            {
                SpawnCube();
            } 
            else {
                SpawnBomb();
            }
            audioSource.pitch = pitch;
            audioSource.Play();
            pitch += 0.05f;
            yield return new WaitForSeconds(secondsBetweenLaunchables);
        }
        this.numBursts++;
        // A size n lasts for 2n completed bursts before it grows by one. Starting at 1: after 2
        // bursts the size becomes 2, after 4 more it becomes 3, then 6 bursts of 3, and so on.
        if (launchablesInNextBurst * 2 <= numBursts) {
            launchablesInNextBurst++;
            numBursts = 0;
        }
    }

    //Gameplay loop that spawns cubes to slash or bombs to avoid.
    //Also increases scoreMultiplier as time goes on, to make game more fast-paced and exciting.
    void HandleGameplay(float timeStep) {
        if (!isGameOver) {
            this.timeUntilNextBurst -= timeStep;
            if (this.timeUntilNextBurst <= 0) {
                // The burst runs as its own coroutine with the size it has at this moment, so it
                // overlaps the ticks that follow.
                StartCoroutine("SpawnBurst", launchablesInNextBurst);
                this.scoreMultiplier += 0.1f;
                // launchablesInNextBurst / 2 is integer division, so sizes 1, 2, 3 and 4 add 0, 1,
                // 1 and 2 seconds to secondsBetweenBursts.
                timeUntilNextBurst = secondsBetweenBursts + (launchablesInNextBurst / 2);
            }
        }
        else {
            //Stop gameplay and game loop, destroying the touch trail.
            GameObject touch = GameObject.FindGameObjectWithTag("Touch");
            if (touch != null) {
                Destroy(touch);
            }
            // Reached on the first tick after TakeDamage sets isGameOver; stopping the loop by
            // name then ends the ticks.
            ScoreController.GetInstance().ShowGameOverPanel();
            StopCoroutine("GameplayLoop");
        }
    }
    
    public float GetScoreMultiplier() {
        return this.scoreMultiplier;
    }

    public bool IsGameOver() {
        return this.isGameOver;
    }
    
    //Reduces user health and determines game over.
    public void TakeDamage() {
        // Health keeps going down if more cubes are lost after zero. isGameOver is set on the step
        // that reaches exactly zero and is never cleared here. HealthController receives every
        // value.
        health--;
        HealthController.GetInstance().UpdateHealth(health);
        if (health == 0) {
            isGameOver = true;
        }
    }

    /// <summary>
    /// The view width is twice the orthographic size times the aspect ratio. For example, size 5 at
    /// 16:9 (about 1.78) gives a width of about 17.8. The bottom destroyer is about 35.6 wide, and
    /// the side destroyers are about 20 tall and sit at x = ±11.4.
    /// </summary>
    void InitGameScene() {
        var width = Camera.main.orthographicSize * aspectRatio * 2;
        var destroyWidthWorld = width * 2;
        var destroyHeightWorld = destroyWidthWorld * (1 / aspectRatio);

        this.spawner = new GameObject("Spawner");

        GameObject bottomDestroyer = new GameObject("BottomDestroyer");
        bottomDestroyer.AddComponent<Destroyer>();
        // A BoxCollider2D added to an empty object defaults to 1×1, so the transform scales below
        // set each trigger's size.
        bottomDestroyer.AddComponent<BoxCollider2D>();

        GameObject leftDestroyer = new GameObject("LeftDestroyer");
        leftDestroyer.AddComponent<Destroyer>();
        leftDestroyer.AddComponent<BoxCollider2D>();

        GameObject rightDestroyer = new GameObject("RightDestroyer");
        rightDestroyer.AddComponent<Destroyer>();
        rightDestroyer.AddComponent<BoxCollider2D>();
        
        //Greater y value for the spawnline ensures that cubes won't be destroyed immediately upon spawning.
        var spawnLineY = (Camera.main.orthographicSize + 2.5f) * -1;
        // This is half the view width, i.e. the X of each screen edge.
        var sideDestroyerXCoord = Camera.main.orthographicSize * aspectRatio;

        spawner.transform.localScale = new Vector3(width, 1, 1);
        bottomDestroyer.transform.localScale = new Vector3(destroyWidthWorld, 1, 1);
        leftDestroyer.transform.localScale = new Vector3(1, destroyHeightWorld, 1);
        rightDestroyer.transform.localScale = new Vector3(1, destroyHeightWorld, 1);

        spawner.transform.position = new Vector3(0, spawnLineY, 0);
        // The bottom destroyer shares the spawn line's Y, so Destroyer ignores launchables younger
        // than one second and fresh spawns can rise past it.
        bottomDestroyer.transform.position = new Vector3(0, spawnLineY, 0);
        // The side destroyers sit 2.5 units beyond each screen edge, outside the visible area.
        leftDestroyer.transform.position = new Vector3((sideDestroyerXCoord + 2.5f) * -1, 0, 0);
        rightDestroyer.transform.position = new Vector3(sideDestroyerXCoord + 2.5f, 0, 0);
    }


    //launch a diagonal or straight cube at a random point.
    void SpawnCube() {
        // Integer Random.Range excludes its upper bound: 0 or 1 picks DIAGONAL or STRAIGHT, and 0
        // to 3 picks one of the four straight directions.
        var cubeType = (Cube.CubeType)Random.Range(0, 2);
        var cubeDirection = Random.Range(0, 4);
        GameObject arrow;
        Cube cube = null;
        switch (cubeType) {
            case Cube.CubeType.DIAGONAL:
                // Adding 4 maps 0 to 3 onto NORTH_WEST through NORTH_EAST, which relies on the
                // enum order in Cube.
                cubeDirection += 4;
                arrow = Instantiate(diagonalArrowCubePrefab);
                cube = arrow.GetComponent<Cube>();
                break;
            case Cube.CubeType.STRAIGHT:
                arrow = Instantiate(straightArrowCubePrefab);
                cube = arrow.GetComponent<Cube>();
                break;
        }
        // InitializeCube sets the start position and rotation after instantiation. The cube is
        // then launched without spin, because the slice check compares swipe angles with the
        // stored direction, not the cube's current rotation.
        cube.InitializeCube((Cube.CubeDirection)cubeDirection, GetRandomSpawnPosition());

        //Launch Arrow Cube
        LaunchObject(cube, addAngularVelocity: false);
    }
    
    //launch a bomb at a random point
    void SpawnBomb() {
        GameObject spawnedBomb = Instantiate(bombPrefab, GetRandomSpawnPosition(), Quaternion.identity);
        Launchable launchable = spawnedBomb.GetComponent<Bomb>();
        LaunchObject(launchable, addAngularVelocity: true);
    }

    //Return to the menu when the back key is pressed.
    void CheckForGameExit() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // The in-game settings may have paused time; the menu and the next game run unpaused.
            Time.timeScale = 1f;
            MenuController.GetInstance().BackToMenu();
        }
    }

    void LaunchObject(Launchable objectToLaunch, bool addAngularVelocity) {
        this.LaunchObject(objectToLaunch, 1f, addAngularVelocity);

    }

    void LaunchObject(Launchable objectToLaunch, float launchMultiplier, bool addAngularVelocity) {
        // Vertical speed is 90 to 100% of verticleVelocity. Horizontal speed is 10 to 100% of
        // horizontalVelocity times the aspect ratio; e.g. 2 on a 16:9 screen gives about 0.36 to
        // 3.56.
        var verticleVelocityMagnitude = Random.Range(0.90f, 1.0f) * verticleVelocity * launchMultiplier;
        //Multiply by aspect ratio to ensure wider screens have similar speeds and trajectories.
        var horizontalVelocityMagnitude = Random.Range((horizontalVelocity * 0.1f), horizontalVelocity) * aspectRatio * launchMultiplier;
        // The horizontal part is always positive here; Launchable.Launch flips it for objects
        // right of centre so that they head inward.
        Vector2 launchVelocity = new Vector2(horizontalVelocityMagnitude, verticleVelocityMagnitude);
        if (addAngularVelocity) {
            // Bombs spin at 80 to 270 degrees per second, with a random sign choosing the
            // direction.
            var angularVelocityMagnitude = Random.Range(80f, 270f);
            angularVelocityMagnitude *= (Random.Range(0, 2) == 1) ? 1 : -1;
            objectToLaunch.Launch(launchVelocity, angularVelocityMagnitude);
        }
        else {
            objectToLaunch.Launch(launchVelocity);
        }
    }

    Vector3 GetRandomSpawnPosition() {
        // Half of the spawner's X scale, i.e. half the view width, so spawn points span the
        // visible width along the spawn line.
        var spawnerWidth = spawner.transform.localScale.x / 2;

        float xCoord = Random.Range(-spawnerWidth, spawnerWidth);
        return new Vector3(xCoord, spawner.transform.position.y, 0);
    }

}
