/*
 * Loads a JSON array of Dialogue entries from a TextAsset. When a collider named Armin enters this
 * trigger, it writes all of their lines, one per row, into the Script_Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptReader : MonoBehaviour {

    public TextAsset dialogue;
    Dialogue[] conversation;

    // Use this for initialization
    void Start () {
        // The raw array is wrapped in an object with an Items field so that JSONHelper's wrapper
        // can read it.
        string newJson = "{\"Items\": " + dialogue + "}";
        conversation = JSONHelper.FromJson<Dialogue>(newJson);


        textOutput = GameObject.Find("Script_Text").GetComponent<Text>();
        

    }
    Text textOutput;

    // Update is called once per frame
    void Update () {
        
    }

    void OnTriggerEnter2D (Collider2D col)
    {
        if (col.name.Equals("Armin"))
        {
            textOutput.text = string.Join("\n", System.Array.ConvertAll(conversation, d => d.line));
        } 
    }
}
