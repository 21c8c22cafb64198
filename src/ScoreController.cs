/*
 * Keeps the running score and a high score stored as a small binary file. Awake loads the saved
 * value before showing the score. Cubes add points scaled by GameController's multiplier. At game
 * over, the panel compares, shows and writes back the high score. One shared instance is exposed
 * for other scripts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;

public class ScoreController: MonoBehaviour
{
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI highScoreText;
    public TextMeshProUGUI highScoreMessage;
    public GameObject gameOverPanel;
    public Animator animator;

    [SerializeField]
    public int highScore;
    private int totalScore;

    private static ScoreController instance;

    void Awake()
    {
        this.LoadSaveData();
        scoreText.text = totalScore.ToString();
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(this);
        }
    }

    public void AddToScore(int score) {
        // Points are multiplied and then floored, e.g. 10 points at a multiplier of 1.55 add 15.
        this.totalScore += (int)Mathf.Floor(GameController.GetInstance().GetScoreMultiplier() * score);
        scoreText.text = this.totalScore.ToString();
        animator.SetTrigger("ScoreIncrease");
    }

    public static ScoreController GetInstance() {
        return instance;
    }

    public void ShowGameOverPanel() {
        //Update high scores if exceeded.
        if (highScore < totalScore) {
            // A score equal to the high score does not replace it and is reported as the current
            // high score.
            highScore = totalScore;
            highScoreMessage.text = "new highscore";
        }
        else {
            highScoreMessage.text = "current highscore";
        }
        highScoreText.text = highScore.ToString();

        //Show panel
        gameOverPanel.SetActive(true);
        // Written on every game over, even when the high score did not change.
        this.SaveHighScore();
    }

    private void SaveHighScore() {
        // File.Create overwrites any earlier save; the file then holds a single Int32, which is
        // four bytes.
        FileStream file = File.Create(Application.persistentDataPath + "/saveData.dat");
        PlayerData data = new PlayerData();
        data.highScore = this.highScore;

        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(data.highScore);
        writer.Close();
    }

    private void LoadSaveData() {
        if (File.Exists(Application.persistentDataPath + "/saveData.dat")) {
            FileStream file = File.Open(Application.persistentDataPath + "/saveData.dat", FileMode.Open);
            // A file of any size other than four bytes is ignored, leaving highScore as set on the
            // component.
            if (file.Length == sizeof(int)) {
                PlayerData data = new PlayerData();
                data.highScore = new BinaryReader(file).ReadInt32();
                this.highScore = data.highScore;
            }
            file.Close();
        }
    }
}

/// <summary>
/// Holds only the high score and serves as the intermediate for each read and write of the save
/// file.
/// </summary>
[System.Serializable]
class PlayerData
{
    public int highScore;
}
