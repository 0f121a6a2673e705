/*
 * Keeps scores in one JSON file, Saves/score.json beside the game's data folder, keyed by
 * PlayerPrefs key. Saving reads the file, replaces that key's entry with the current PlayerPrefs
 * value and writes the whole map back, so scores stored under other keys survive.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ScoreSaver
{
    public static void SaveScoreToJson(string playerPrefsKey)
    {
        string savesFolder = Application.dataPath + "/../Saves";
        // Does nothing if the folder already exists.
        Directory.CreateDirectory(savesFolder);
        string filePath = Path.Combine(savesFolder, "score.json");

        // Load existing JSON if it exists
        Dictionary<string, int> scoreDict;
        if (File.Exists(filePath))
        {
            string existingJson = File.ReadAllText(filePath);
            scoreDict = JsonUtilityWrapper.FromJson<Dictionary<string, int>>(existingJson);
        }
        else
        {
            scoreDict = new Dictionary<string, int>();
        }

        // Update or add current PlayerPrefs value
        int score = PlayerPrefs.GetInt(playerPrefsKey, 0);
        // The indexer adds the key or overwrites its old value.
        scoreDict[playerPrefsKey] = score;

        // Save back to file
        string json = JsonUtilityWrapper.ToJson(scoreDict, true);
        File.WriteAllText(filePath, json);

        Debug.Log($"Saved: {playerPrefsKey} = {score}");
    }

    public static int LoadScoreFromJson(string playerPrefsKey)
    {
        string filePath = Path.Combine(Application.dataPath + "/../Saves", "score.json");

        // A missing file and a missing key both read as 0, so a first run starts from zero.
        if (!File.Exists(filePath))
        {
            return 0; // Default value if file doesn't exist
        }

        string json = File.ReadAllText(filePath);
        Dictionary<string, int> scoreDict = JsonUtilityWrapper.FromJson<Dictionary<string, int>>(json);

        if (scoreDict.TryGetValue(playerPrefsKey, out int score))
        {
            return score;
        }

        return 0; // default value if key not found
    }
}
