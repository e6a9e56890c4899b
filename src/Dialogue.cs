/*
 * A serializable dialogue entry with an id, speaker name, mood and line, which CreateFromJSON
 * fills from one JSON object through JsonUtility.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Dialogue {
    public int id;
    public string name;
    public string mood;
    public string line;

    public static Dialogue CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<Dialogue>(jsonString);
    }
}
