/*
 * Runs the game end to end under xUnit: each test builds a Host, feeds it text commands such as
 * "click play", "slide music 3.5", "touch began x y" and "wait seconds", and checks scene objects,
 * texts, volumes and the "sound:" and "animation:" lines the game prints. Console output goes to a
 * StringWriter so those lines can be searched. Touch turns a world position into screen pixels,
 * Swipe sends four touches through a target, and WaitUntil steps 0.02-second frames until a
 * condition holds, optionally slicing cubes to stay alive. The constructor points the save path at
 * a new temporary folder before building the Host, and Dispose restores the console and deletes
 * that folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as example/ does, with its saved data in a temporary folder, and
/// drives it with the program's commands.
/// </summary>
public class GameTests : IDisposable
{
    // The slice angle of each arrow, in the order of Cube.CubeDirection.
    private static readonly float[] arrowAngles = { 90, 180, 270, 0, 135, 225, 315, 45 };

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own empty save folder.
    /// </summary>
    private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Kept so that Dispose can put the real console back after the redirect.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    private readonly Host host;

    public GameTests() {
        // Set before the Host is built so that anything the game saves or loads uses this test's
        // folder.
        Application.persistentDataPath = dataFolder;
        // Redirected before the Host exists, so output printed while the game starts is captured
        // too.
        Console.SetOut(output);
        host = new Host();
    }

    public void Dispose() {
        Console.SetOut(console);
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void StartOpensTheMenuAndPlayLoadsTheGame() {
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Run("click play");
        Assert.Contains("animation: AnimationPanel ClickedPlay = True", output.ToString());
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackKeyOrExitButtonInTheMenuQuits() {
        Run("key escape");
        Assert.True(Engine.hasQuit);
        // A second Host starts with hasQuit false, as the next line checks, so the exit button is
        // tested on its own.
        Host secondRun = new Host();
        Assert.False(Engine.hasQuit);
        secondRun.Run("click exit");
        Assert.True(Engine.hasQuit);
    }

    [Fact]
    public void SlidersSetTheVolumesWhichSaveKeepsAndCancelRestoresAndInGameSettingsPauseTime() {
        // The volume is the slider value divided by ten: 3.5 gives 0.35 and 6 gives 0.6.
        Run("wait 0.1", "click settings", "slide music 3.5", "slide effects 6");
        Assert.Contains("animation: AnimationPanel ClickedSettings = True", output.ToString());
        Assert.Equal(0.35f, Volume("Music"), 3);
        Assert.Contains("sound: Settings at volume 0.6, pitch 1", output.ToString());
        // Cancel after sliding to 9 puts back both the saved volume 0.35 and the slider position
        // 3.5.
        Run("click save", "click settings", "slide music 9", "click cancel");
        Assert.Equal(0.35f, Volume("Music"), 3);
        Assert.Equal(3.5f, Find("MusicSlider").GetComponent<Slider>().value);

        // The game scene picks up the saved volumes: music 0.35, and effects 0.6 on ScoreAudio.
        Run("click play", "wait 0.1");
        Assert.Equal(0.35f, Volume("Music"), 3);
        Assert.Equal(0.6f, Volume("ScoreAudio"), 3);
        // In-game settings stop time at scale 0, a slider change applies at once (2 gives 0.2),
        // and cancel restores scale 1 and 0.6.
        Run("click settings", "slide effects 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.2f, Volume("DamageAudio"), 3);
        Run("click cancel");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.6f, Volume("DamageAudio"), 3);
    }

    [Fact]
    public void BurstsLaunchFromBelowTheScreenAndRaiseTheMultiplier() {
        Run("click play");
        GameObject launchable = null;
        // The assignment inside the lambda keeps the found object for the lines after the wait.
        WaitUntil(() => (launchable = Engine.sceneObjects.Find(o => o.GetComponent<Launchable>() != null)) != null);
        float spawnY = launchable.transform.position.y;
        // The camera's view reaches five units below the origin, so -7 is off screen.
        Assert.True(spawnY < -7, "spawned at " + spawnY);
        Assert.Contains("sound: GameController at volume 1, pitch 1", output.ToString());
        Assert.Equal(1.1f, GameController.GetInstance().GetScoreMultiplier(), 3);
        Run("wait 0.5");
        Assert.True(launchable.transform.position.y > spawnY + 3);
    }

    [Fact]
    public void SwipeInTheArrowsDirectionSlicesTheCubeAndAnotherDirectionLeavesIt() {
        Run("click play");
        GameObject cube = WaitForCubeAtTop();
        float arrowAngle = arrowAngles[(int)cube.GetComponent<Cube>().GetCubeDirection()];
        Swipe(cube, arrowAngle + 180);
        Assert.True(cube != null);
        Assert.Equal("0", Text("ScoreText"));

        Swipe(cube, arrowAngle);
        Assert.True(cube == null);
        // The score is the floor of ten times the multiplier: with a multiplier of 1.1 it reads
        // "11".
        Assert.Equal(((int)Math.Floor(10 * GameController.GetInstance().GetScoreMultiplier())).ToString(), Text("ScoreText"));
        Assert.Contains("sound: ScoreAudio", output.ToString());
        Assert.Contains("animation: Score ScoreIncrease", output.ToString());
    }

    [Fact]
    public void TouchingABombCostsALife() {
        Run("click play");
        GameObject bomb = null;
        // Playing keeps the game alive while waiting, and the bomb must have risen above -4, into
        // view, before it is touched at its centre.
        WaitUntil(() => (bomb = Engine.sceneObjects.Find(o => o.GetComponent<Bomb>() != null)) != null && bomb.transform.position.y > -4, playing: true);
        float heart3Alpha = Find("Heart3").GetComponent<Image>().color.a;
        Touch("began", bomb, new Vector2(0, 0), 0);
        Run("wait 0.02");
        Assert.True(bomb == null);
        Assert.Contains("sound: BombAudio", output.ToString());
        Assert.Equal(1f, heart3Alpha);
        // A lost heart is drawn with an alpha of 60/255 instead of 1.
        Assert.Equal(60 / 255f, Find("Heart3").GetComponent<Image>().color.a, 3);
    }

    [Fact]
    public void MissedCubeCostsALifeAndDimsTheThirdHeart() {
        Run("click play");
        GameObject cube = WaitForCubeAtTop();
        // Not playing lets the cube fall until it is removed as missed.
        WaitUntil(() => cube == null);
        Assert.Contains("sound: DamageAudio", output.ToString());
        Assert.Contains("animation: Health DamageTaken", output.ToString());
        Assert.Equal(60 / 255f, Find("Heart3").GetComponent<Image>().color.a, 3);
        Assert.Equal(1f, Find("Heart2").GetComponent<Image>().color.a);
    }

    [Fact]
    public void GameOverShowsAndSavesTheHighScoreWhichTheNextGameReadsBack() {
        Run("click play");
        GameObject cube = WaitForCubeAtTop();
        Swipe(cube, arrowAngles[(int)cube.GetComponent<Cube>().GetCubeDirection()]);
        string score = Text("ScoreText");
        // A finger held above the cubes' reach.
        Run("touch began 540 1800");
        // Not playing, the missed cubes use up the lives until the game-over panel shows.
        WaitUntil(() => Find("GameOverPanel").activeInHierarchy);
        Assert.Equal("new highscore", Text("HighScoreMessage"));
        Assert.Equal(score, Text("HighScoreText"));
        // The game-over path also removes the touch trail of the finger still held.
        Assert.Null(GameObject.FindWithTag("Touch"));
        // The save file holds the high score as the four bytes of an Int32, in BitConverter's
        // order.
        Assert.Equal(int.Parse(score), BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(dataFolder, "saveData.dat"))));
        float multiplier = GameController.GetInstance().GetScoreMultiplier();
        // After game over the multiplier stays frozen, so no more bursts come.
        Run("wait 5");
        Assert.Equal(multiplier, GameController.GetInstance().GetScoreMultiplier());

        // Retry starts a new game that reads the saved score back and reports it as the current
        // high score.
        Run("click retry");
        WaitUntil(() => Find("GameOverPanel").activeInHierarchy);
        Assert.Equal("current highscore", Text("HighScoreMessage"));
        Assert.Equal(score, Text("HighScoreText"));
    }

    [Fact]
    public void TouchMakesTheTrailUnderTheFingerAndFastSwipesSoundOncePerClip() {
        Run("click play", "touch began 540 960");
        GameObject trail = GameObject.FindWithTag("Touch");
        // Pixel (540, 960) is the screen centre, which maps to world origin (0, 0).
        Assert.Equal(0f, trail.transform.position.x, 3);
        Assert.Equal(0f, trail.transform.position.y, 3);
        // Two fast moves within the clip's length, a slow one after it, then a fast one.
        Run("touch moved 700 960", "touch moved 860 960", "wait 0.3", "touch moved 700 960", "touch moved 540 960");
        // Each "sound: Player" line counts once, so exactly two swipe sounds may have played.
        Assert.Equal(2, output.ToString().Split("sound: Player").Length - 1);
        Run("touch ended 540 960");
        Assert.Null(GameObject.FindWithTag("Touch"));
    }

    [Fact]
    public void BackKeyInTheGameReturnsToTheMenuAndRetryStartsAFreshGame() {
        // The back key also leaves the paused in-game settings, and the next game runs.
        Run("click play", "click settings", "key escape");
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Run("click play");
        // Waiting without playing until a missed cube dims the third heart.
        WaitUntil(() => Find("Heart3").GetComponent<Image>().color.a < 1);
        GameController firstGame = GameController.GetInstance();
        Run("click retry");
        // Retry builds a new GameController rather than reusing the first one.
        Assert.NotSame(firstGame, GameController.GetInstance());
        Assert.Equal("0", Text("ScoreText"));
        // The new game starts from three lives.
        WaitUntil(() => Find("Heart3").GetComponent<Image>().color.a < 1);
        Assert.Equal(1f, Find("Heart2").GetComponent<Image>().color.a);
    }

    [Fact]
    public void LaunchAudioPlaysAtTheGivenPitch() {
        Run("click play", "wait 0.1");
        // The pitch passed in appears in the printed sound line.
        GameController.GetInstance().GetComponent<LaunchAudio>().PlayAudio(1.5f);
        Assert.Contains("sound: GameController at volume 1, pitch 1.5", output.ToString());
    }

    [Theory]
    [InlineData(Cube.CubeDirection.EAST, 350, true)]
    [InlineData(Cube.CubeDirection.EAST, 10, true)]
    [InlineData(Cube.CubeDirection.EAST, 45, false)]
    [InlineData(Cube.CubeDirection.SOUTH_WEST, 250, true)]
    public void SliceWindowLiesAroundTheArrowAndEastsCrossesZero(Cube.CubeDirection direction, float swipeAngle, bool sliced) {
        Run("click play");
        GameObject cube = WaitForCubeAtTop();
        // The cube is given the chosen direction and stopped, so it stays put while the swipe
        // crosses it.
        cube.GetComponent<Cube>().InitializeCube(direction, new Vector3(0, 0, 0));
        cube.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        Swipe(cube, swipeAngle);
        Assert.Equal(sliced, cube == null);
    }

    [Fact]
    public void LeavingACubeThatWasNotEnteredDoesNothing() {
        Run("click play", "touch began 540 1800");
        GameObject cube = WaitForCubeAtTop();
        // OnTriggerExit2D is not public, so it is called by reflection; the trail held at 1800
        // pixels never entered the cube.
        MethodInfo onTriggerExit = typeof(TouchController).GetMethod("OnTriggerExit2D", BindingFlags.Instance | BindingFlags.NonPublic);
        onTriggerExit.Invoke(GameObject.FindWithTag("Touch").GetComponent<TouchController>(), new object[] { cube.GetComponent<Collider2D>() });
        Run("wait 0.02");
        Assert.True(cube != null);
        Assert.Equal("0", Text("ScoreText"));
    }

    [Fact]
    public void BombIsSparedAtItsSpawnAndLeavesWithoutCostingALife() {
        Run("click play");
        GameObject bomb = null;
        WaitUntil(() => (bomb = Engine.sceneObjects.Find(o => o.GetComponent<Bomb>() != null)) != null, playing: true);
        // A bomb spawned below the screen must survive its first 0.1 seconds.
        Run("wait 0.1");
        Assert.True(bomb != null);
        WaitUntil(() => bomb.GetComponent<Rigidbody2D>().velocity.y < 0 && bomb.transform.position.y < -5, playing: true);
        // The number of DamageTaken lines is counted once the bomb is falling below the screen,
        // and must not grow as it leaves.
        int damageTaken = output.ToString().Split("DamageTaken").Length;
        WaitUntil(() => bomb == null);
        Assert.Equal(damageTaken, output.ToString().Split("DamageTaken").Length);
    }

    [Fact]
    public void BurstsGrowToTwoAfterTwoBurstsAndTheNextBurstWaitsLonger() {
        Run("click play");
        // Each burst adds 0.1 to the multiplier: above 1.15 means the second burst began, above
        // 1.25 the third, above 1.35 the fourth.
        WaitUntil(() => GameController.GetInstance().GetScoreMultiplier() > 1.15f);
        float secondBurstStart = Time.time;
        WaitUntil(() => GameController.GetInstance().GetScoreMultiplier() > 1.25f);
        float thirdBurstStart = Time.time;
        Assert.DoesNotContain("pitch 1.05", output.ToString());
        WaitUntil(() => GameController.GetInstance().GetScoreMultiplier() > 1.35f, playing: true);
        Assert.Contains("pitch 1.05", output.ToString());
        // The third burst comes about 2 seconds after the second, the fourth about 3 seconds after
        // the third, and only the fourth plays at pitch 1.05.
        Assert.Equal(2, thirdBurstStart - secondBurstStart, 0.2);
        Assert.Equal(3, Time.time - thirdBurstStart, 0.2);
    }

    [Fact]
    public void SaveDataOfAnotherSizeThanFourBytesIsIgnored() {
        // An eight-byte long is written, so the file's size is not four bytes and the high score
        // stays 0.
        File.WriteAllBytes(Path.Combine(dataFolder, "saveData.dat"), BitConverter.GetBytes(500L));
        Run("click play");
        Assert.Equal(0, ScoreController.GetInstance().highScore);
    }

    void Run(params string[] commands) {
        foreach (string command in commands) {
            host.Run(command);
        }
    }

    // Runs frames, a minute of game time at most, until the condition holds; playing, it slices
    // each cube at the top of its flight to stay alive.
    void WaitUntil(Func<bool> condition, bool playing = false) {
        // At most 3600 passes; a pass that does not slice runs one 0.02-second frame.
        for (int frame = 0; frame < 3600 && !condition(); frame++) {
            GameObject cube = CubeAtTop();
            if (playing && cube != null) {
                Swipe(cube, arrowAngles[(int)cube.GetComponent<Cube>().GetCubeDirection()]);
            }
            else {
                host.Run("wait 0.02");
            }
        }
        // If the limit is reached first, this assertion fails the test.
        Assert.True(condition());
    }

    GameObject WaitForCubeAtTop() {
        WaitUntil(() => CubeAtTop() != null);
        return CubeAtTop();
    }

    // A cube near the top of its flight, where it barely moves from one frame to the next.
    static GameObject CubeAtTop() {
        // Any cube whose vertical speed is under one unit a second matches, falling cubes
        // included.
        return Engine.sceneObjects.Find(o => o.GetComponent<Cube>() != null && o.GetComponent<Rigidbody2D>().velocity.y < 1);
    }

    // A swipe through the object's centre at the angle: from outside it into its centre and out
    // the other side, a frame each, then the release.
    void Swipe(GameObject target, float angle) {
        // The angle is in degrees, counted anticlockwise from the right, and becomes a unit
        // vector.
        Vector2 direction = new Vector2(MathF.Cos(angle * MathF.PI / 180), MathF.Sin(angle * MathF.PI / 180));
        // The swipe starts 1.2 units before the centre and ends 1.2 units past it.
        Touch("began", target, direction, -1.2f);
        Touch("moved", target, direction, 0);
        Touch("moved", target, direction, 1.2f);
        Touch("ended", target, direction, 1.2f);
    }

    // A touch at the distance from the object along the direction. The camera shows ten units of
    // height on 1920 pixels, centred on the origin.
    void Touch(string phase, GameObject target, Vector2 direction, float distance) {
        Vector3 position = target.transform.position;
        // At 192 pixels per unit with the origin at (540, 960), an object at (1, -2) touched at
        // distance 0 gives pixel (732, 576).
        float x = 540 + (position.x + direction.x * distance) * 192;
        float y = 960 + (position.y + direction.y * distance) * 192;
        // The invariant culture writes decimals with a point whatever the machine's locale.
        Run(string.Format(CultureInfo.InvariantCulture, "touch {0} {1} {2}", phase, x, y));
    }

    static GameObject Find(string name) {
        return Engine.sceneObjects.Find(o => o.name == name);
    }

    static string Text(string name) {
        return Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    static float Volume(string name) {
        return Find(name).GetComponent<AudioSource>().volume;
    }
}
