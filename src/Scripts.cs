/*
 * Handles the menu buttons: it loads each game's scene, returns to the main menu and quits. Start
 * logs both saved scores.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scripts : MonoBehaviour
{
    void Start()
    {
        print("Del the G score: " + ScoreSaver.LoadScoreFromJson("DEL_THE_G__SCORE"));
        print("sort the trash score: " + ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE"));
    }

    public void Game_1()
    {
        SceneManager.LoadScene("game_1");
    }

    public void Game_2()
    {
        SceneManager.LoadScene("Level_1");
    }

    public void Menu()
    {
        // Only the trash-sorting scene saves here; SlideMover saves its own score when it leaves a
        // level.
        if (SceneManager.GetActiveScene().name == "game_1")
        {
            ScoreSaver.SaveScoreToJson("SORT_TRASH__SCORE");
        }
        SceneManager.LoadScene("main");
    }

    public void EXIT()
    {
        Application.Quit();
    }
}
