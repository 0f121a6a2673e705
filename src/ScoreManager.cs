using UnityEngine;
using TMPro;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;
    public int score = 0;
    public TextMeshProUGUI scoreTMP;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The JSON save is copied into PlayerPrefs only when they hold no score, so a point kept
        // there after a quit is not lost.
        PlayerPrefs.SetInt("SORT_TRASH__SCORE", PlayerPrefs.GetInt("SORT_TRASH__SCORE", ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE")));
        score = PlayerPrefs.GetInt("SORT_TRASH__SCORE", 0);
        UpdateScoreDisplay();
    }

    public void AddPoint()
    {
        score++;
        PlayerPrefs.SetInt("SORT_TRASH__SCORE", score);
        UpdateScoreDisplay();
    }

    public void RemovePoint()
    {
        // Written to PlayerPrefs like a gain, so the saved score is the one shown; score may go
        // below zero.
        score--;
        PlayerPrefs.SetInt("SORT_TRASH__SCORE", score);
        UpdateScoreDisplay();
    }

    void UpdateScoreDisplay()
    {
        if (scoreTMP != null)
        {
            scoreTMP.text = "Score: " + score;
        }
    }
}
