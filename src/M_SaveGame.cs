/*
 * Stores a snapshot of a running game in PlayerPrefs as one JSON string and reads it back.
 * SaveGame copies counters from M_Game and M_Score and the position of each Box, extra ball and
 * power-up found in the scene into a SaveGameClass, then serializes it with JsonUtility. LoadGame
 * deserializes that string. An empty string means there is no save: IsSaveGame tests for it and
 * SaveGameReset writes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class M_SaveGame : MonoBehaviour
{
    public static M_SaveGame I;

    public string SaveGameJson
    {
        // A missing key yields the empty default, so a fresh install counts as having no save.
        get { return PlayerPrefs.GetString("SaveGameJson", string.Empty); }
        set { PlayerPrefs.SetString("SaveGameJson", value); }
    }

    public void SaveGame()
    {
        SaveGameClass SaveGameToClass = new SaveGameClass();

        SaveGameToClass.gameoverRewardedAdsCounter = M_Game.I.gameoverRewardedAdsCounter;
        SaveGameToClass.gameTime = M_Game.I.gameTime;

        SaveGameToClass.score = M_Score.I.Score;
        SaveGameToClass.levelNumber = M_Game.I.levelNumber;
        SaveGameToClass.inactiveBallCount = M_Game.I.inactiveBallCount;
        SaveGameToClass.isNewBestScore = M_Score.I.isNewBestScore;

        SaveGameToClass.BoxNumbers = new List<int>();
        SaveGameToClass.BoxPosX = new List<int>();
        SaveGameToClass.BoxPosY = new List<int>();

        // FindObjectsOfType returns only active objects. Each box adds to all three lists
        // together, so index i of BoxNumbers, BoxPosX and BoxPosY describes one box. Positions are
        // stored as local coordinates times ten, truncated toward zero: x = 1.37 becomes 13 and
        // -0.25 becomes -2, so only one decimal place survives.
        foreach (Box b in FindObjectsOfType<Box>())
        {
            SaveGameToClass.BoxNumbers.Add(b.BoxNumber);
            SaveGameToClass.BoxPosX.Add((int)(b.transform.localPosition.x * 10));
            SaveGameToClass.BoxPosY.Add((int)(b.transform.localPosition.y * 10));
        }
        

        SaveGameToClass.ExtraBallPosX = new List<int>();
        SaveGameToClass.ExtraBallPosY = new List<int>();

        foreach (ExtraBall b in FindObjectsOfType<ExtraBall>())
        {
            SaveGameToClass.ExtraBallPosX.Add((int)(b.transform.localPosition.x * 10));
            SaveGameToClass.ExtraBallPosY.Add((int)(b.transform.localPosition.y * 10));
        }

        SaveGameToClass.PowerUpRandomDirectionPosX = new List<int>();
        SaveGameToClass.PowerUpRandomDirectionPosY = new List<int>();

        foreach (PowerUpRandomDirection b in FindObjectsOfType<PowerUpRandomDirection>())
        {
            SaveGameToClass.PowerUpRandomDirectionPosX.Add((int)(b.transform.localPosition.x * 10));
            SaveGameToClass.PowerUpRandomDirectionPosY.Add((int)(b.transform.localPosition.y * 10));
        }

        SaveGameToClass.PowerUpLineBreakerHorizontalPosX = new List<int>();
        SaveGameToClass.PowerUpLineBreakerHorizontalPosY = new List<int>();

        foreach (PowerUpLineBreakerHorizontal b in FindObjectsOfType<PowerUpLineBreakerHorizontal>())
        {
            SaveGameToClass.PowerUpLineBreakerHorizontalPosX.Add((int)(b.transform.localPosition.x * 10));
            SaveGameToClass.PowerUpLineBreakerHorizontalPosY.Add((int)(b.transform.localPosition.y * 10));
        }

        SaveGameToClass.PowerUpLineBreakerVerticalPosX = new List<int>();
        SaveGameToClass.PowerUpLineBreakerVerticalPosY = new List<int>();

        foreach (PowerUpLineBreakerVertical b in FindObjectsOfType<PowerUpLineBreakerVertical>())
        {
            SaveGameToClass.PowerUpLineBreakerVerticalPosX.Add((int)(b.transform.localPosition.x * 10));
            SaveGameToClass.PowerUpLineBreakerVerticalPosY.Add((int)(b.transform.localPosition.y * 10));
        }
        
        // Overwrites any earlier save under the same key.
        SaveGameJson = JsonUtility.ToJson(SaveGameToClass);
    }

    public SaveGameClass LoadGame()
    {
        // Returns null when no save exists, so callers must check the result before reading its
        // fields.
        if (IsSaveGame())
        {
            return JsonUtility.FromJson<SaveGameClass>(SaveGameJson);
        }
        return null;
    }

   public void SaveGameReset()
    {
        if (IsSaveGame())
        {
            SaveGameJson = string.Empty;
        }
    }

    public bool IsSaveGame()
    {
        // Any non-empty string counts as a save.
        return (SaveGameJson == string.Empty) ? false : true;
    }
    
    void Awake()
    {
        I = this;
    }
}

/// <summary>
/// JsonUtility serializes only public fields of a Serializable class, which is why every field here
/// is public.
/// </summary>
[System.Serializable]
public class SaveGameClass
{
    public int gameoverRewardedAdsCounter;
    public float gameTime;

    public int score;
    public int levelNumber;
    public int inactiveBallCount;
    public bool isNewBestScore;

    /// <summary>
    /// These are parallel lists with one entry per object, in the order SaveGame found them. Each
    /// Pos list holds coordinates scaled by ten.
    /// </summary>
    public List<int> BoxNumbers;
    public List<int> BoxPosX;
    public List<int> BoxPosY;

    public List<int> ExtraBallPosX;
    public List<int> ExtraBallPosY;

    public List<int> PowerUpRandomDirectionPosX;
    public List<int> PowerUpRandomDirectionPosY;

    public List<int> PowerUpLineBreakerHorizontalPosX;
    public List<int> PowerUpLineBreakerHorizontalPosY;

    public List<int> PowerUpLineBreakerVerticalPosX;
    public List<int> PowerUpLineBreakerVerticalPosY;


}
