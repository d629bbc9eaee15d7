/*
 * Keeps the run's counters (time, level, inactive balls, rewarded-ad continues) and moves between
 * screens through M_Menu when pausing, going home, resetting or ending a rewarded ad. Each ball
 * hit on a box adds one point through M_Score. A ball reaching the bottom is deactivated and
 * counted.
 */
using UnityEngine;

public class M_Game : MonoBehaviour
{
    public static M_Game I;

    public int gameoverRewardedAdsCounter;
    public float gameTime;
    public int levelNumber = 1;
    public int inactiveBallCount;

    void Update()
    {
        // The run's time grows only while the game screen is open on its own.
        if (M_Menu.SelectedSN00 == 2 && M_Menu.SelectedSN01 == -1)
        {
            gameTime += Time.deltaTime;
        }
    }

    public void BallHitBox()
    {
        M_Score.I.AddScore(1);
    }

    public void BallHitBottomCollider(Collision2D collision)
    {
        collision.gameObject.SetActive(false);
        inactiveBallCount++;
    }

    public void PauseGame()
    {
        M_Menu.I.ChooseSceneMultiple(3);
    }

    public void SaveAndGoToHomePage()
    {
        M_SaveGame.I.SaveGame();
        M_Menu.I.ChooseScene(1);
    }

    public void ResetGameAndGoToHomePage()
    {
        // The saved game is reset first, then the counters and the score, and only then is the
        // home screen shown.
        M_SaveGame.I.SaveGameReset();
        gameoverRewardedAdsCounter = 0;
        gameTime = 0;
        levelNumber = 1;
        inactiveBallCount = 0;
        M_Score.I.Score = 0;
        M_Score.I.isNewBestScore = false;
        M_Menu.I.ChooseScene(1);
    }

    public void AdWatchedToContinueComplated()
    {
        gameoverRewardedAdsCounter++;
        M_Menu.I.ChooseScene(2);
    }

    public void AdWatchedToContinueCanceled()
    {
        M_Menu.I.ChooseScene(4, 13);
    }

    void Awake()
    {
        I = this;
    }
}
