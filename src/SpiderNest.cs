using System.Collections.Generic;
using UnityEngine;

public class SpiderNest : MonoBehaviour
{

    public List<GameObject> spiders;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spiders are only revived while the player is more than 4 units away, so the player never
        // sees them reappear. This runs every frame, so reactivation repeats.
        if (Vector2.Distance(Engine.player.transform.position, transform.position) > 4f)
        {
            for (int i = 0; i < spiders.Count; i++)
            {
                spiders[i].SetActive(true);
            }

        }
    }
}
