/*
 * Holds the current and best score and mirrors them into every linked Text. The best score lives
 * in PlayerPrefs, as does the last score after each addition. AddScore runs one coroutine that
 * updates the real total at once, counts the displayed number up in steps, then assigns the total
 * through the Score setter, which raises the best score when it is passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class M_Score : MonoBehaviour
{
    #region Score
    public bool isNewBestScore;

    public Text[] ScoreText;
    public Text[] BestScoreText;

    private int _Score;
    private int _BestScore;

    public static M_Score I;

    public int Score
    {
        get { return _Score; }
        set
        {
            _Score = value;

            foreach (Text t in ScoreText)
            {
                t.text = _Score.ToString();
            }


            if (_Score > BestScore)
            {
                BestScore = _Score;
                isNewBestScore = true;
            }
        }
    }

    public int BestScore
    {
        get { return PlayerPrefs.GetInt("BestScore"); }
        set
        {
            _BestScore = value;

            foreach (Text t in BestScoreText)
            {
                t.text = _BestScore.ToString();
            }

            PlayerPrefs.SetInt("BestScore", _BestScore);
        }
    }

    public void AddScore(int deltaScore, float aniTime = 1f)
    {
        // A stopped run loses nothing: its delta was already added to _Score, and the new run
        // counts up from that value.
        StopAllCoroutines();
        StartCoroutine(AddScoreIE(deltaScore, aniTime));
    }

    IEnumerator AddScoreIE(int deltaScore, float aniTime = 1f)
    {
        int scoreCounter = Score;

        // There are at most ten steps. A zero or negative delta gives zero steps, so the loop and
        // its division are skipped and the score jumps straight to the new value.
        int Count = Mathf.Clamp(deltaScore, 0, 10);

        _Score += deltaScore;

        for (int i = 0; i < Count; i++)
        {
            // The integer division happens first, so starting from 100 with a delta of 25 the text
            // shows 102, 104 … 120, and the final assignment sets 125.
            scoreCounter += Mathf.CeilToInt(  deltaScore / Count);

            foreach (Text t in ScoreText)
            {
                t.text = scoreCounter.ToString();
            }


            yield return new WaitForSeconds(aniTime / Count);
        }

        Score = _Score;
        PlayerPrefs.SetInt("LastScore", Score);
    }
    #endregion Score

    public void ScoreReduce()
    {
        int Min = 1;
        int Max = 1000;
        // The int overload of Range excludes Max, so the loss is 1 to 999. Being negative, it
        // skips the counting animation.
        int addScore = -UnityEngine.Random.Range(Min, Max);
        AddScore(addScore, 0.5f);
        M_Response.I.Print("addScore:" + addScore);
    }

    public void ScoreIncrease()
    {
        int Min = 1;
        int Max = 1000;
        int addScore = UnityEngine.Random.Range(Min, Max);
        AddScore(addScore, 0.5f);
        M_Response.I.Print("addScore:" + addScore);
    }

    void Awake()
    {
        I = this;
        Score = Score;
        BestScore = BestScore;
    }
}
