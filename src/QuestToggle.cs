/*
 * Deactivates its GameObject when any required quest flag is unset or any banned flag is set. It
 * checks at Start and, unless onlyCheckOnLoad is set, whenever Engine.fixedFrameCount modulo 60
 * equals a per-instance offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestToggle : MonoBehaviour
{
    public bool onlyCheckOnLoad;
    public List<QuestFlag> requiredFlags;
    public List<QuestFlag> bannedFlags;
    int offset;
    // Start is called before the first frame update
    void Start()
    {
        // A random phase from 0 to 59 spreads each toggle's periodic checks across different
        // counts.
        offset = Random.Range(0, 60);
        Check();
    }

    // Update is called once per frame
    void Update()
    {
        if (Engine.fixedFrameCount % 60 == offset && !onlyCheckOnLoad) {
            Check();
        }
    }

    void Check() { 
        bool flagCheck = true;
        foreach (QuestFlag flag in requiredFlags) {
            if (!GameSystem.data.CheckQuestFlag(flag)) { 
                flagCheck = false;
            }
        }
        foreach (QuestFlag flag in bannedFlags)
        {
            if (GameSystem.data.CheckQuestFlag(flag))
            {
                flagCheck = false;
            }
        }
        // Empty lists pass. Once deactivated, Update stops running, so the object is not checked
        // or re-enabled here.
        if (!flagCheck) { 
            gameObject.SetActive(false);
            return;
        }
    }

}
