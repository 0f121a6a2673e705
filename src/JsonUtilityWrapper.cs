/*
 * Converts a string-to-int dictionary to and from JSON by copying it into two parallel lists,
 * because JsonUtility serializes lists in a Serializable class but not dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

public static class JsonUtilityWrapper
{
    [System.Serializable]
    private class SerializableDictionary
    {
        public List<string> keys = new List<string>();
        public List<int> values = new List<int>();

        public Dictionary<string, int> ToDictionary()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            for (int i = 0; i < keys.Count; i++)
            {
                // Keys and values are paired by index, and a repeated key keeps the later value
                // instead of throwing.
                dict[keys[i]] = values[i];
            }
            return dict;
        }

        public static SerializableDictionary FromDictionary(Dictionary<string, int> dict)
        {
            SerializableDictionary s = new SerializableDictionary();
            // The dictionary's enumeration order sets the list order, and keys[i] always matches
            // values[i] because both are appended together.
            foreach (var kvp in dict)
            {
                s.keys.Add(kvp.Key);
                s.values.Add(kvp.Value);
            }
            return s;
        }
    }

    public static string ToJson(Dictionary<string, int> dict, bool prettyPrint = false)
    {
        SerializableDictionary sd = SerializableDictionary.FromDictionary(dict);
        return JsonUtility.ToJson(sd, prettyPrint);
    }

    public static Dictionary<string, int> FromJson<T>(string json)
    {
        SerializableDictionary sd = JsonUtility.FromJson<SerializableDictionary>(json);
        return sd.ToDictionary();
    }
}
