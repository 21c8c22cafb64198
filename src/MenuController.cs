/*
 * Handles scene navigation. A single shared instance lets GameController return to the menu, the
 * buttons start the play animation or load the game scene, and Escape quits the application from
 * the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController: MonoBehaviour
{
    public Animator animationPanel;
    private static MenuController instance;

    void Awake()
    {
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(this);
        }
    }

    public static MenuController GetInstance() {
        return instance;
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // The scene check keeps Escape in the game scene from quitting; there, GameController
            // handles the key by loading the menu.
            if (SceneManager.GetActiveScene().name == "MenuScene") {
                this.ExitGame();
            }
        }
    }

    public void ExitGame() {
        Application.Quit();
    }

    public void BackToMenu() {
        SceneManager.LoadScene("MenuScene");
    }

    public void PlayOnClick() {
        this.animationPanel.SetBool("ClickedPlay", true);
    }

    public void LoadGameScene() {
        SceneManager.LoadScene("GameScene");
    }

}
