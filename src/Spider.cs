/*
 * Simple enemy: entering a trigger on a matching layer pair hurts it through Life. PrepareToDie
 * arms a timer, and Update turns it into an explosion and deactivation 0.1 s later. OnEnable
 * revives it.
 */
using UnityEngine;

public class Spider : MonoBehaviour
{

    private float dieTime;

    // Use this for initialization
    void Start()
    {
        dieTime = 0f;
    }

    void OnEnable()
    {
        // SpiderNest reactivates spiders when the player is over 4 units away, so enabling must
        // revive the spider and clear any pending death.
        GetComponent<Life>().Revive();
        dieTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {

        // A nonzero dieTime means a death is pending. Die follows 0.1 s after PrepareToDie.
        if (dieTime != 0f && Time.time - dieTime > 0.1f)
        {
            Die();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (transform.gameObject.layer == 12 && col.transform.gameObject.layer == 15 || transform.gameObject.layer == 14 && col.transform.gameObject.layer == 13)
        {
            gameObject.GetComponent<Life>().GetHurt(col);
        }
    }

    public void TakeDamage(BoxCollider2D col)
    {

    }

    public void PrepareToDie()
    {
        dieTime = Time.time;
    }

    public void Die()
    {
        GameObject.Find("GameEngine").GetComponent<Engine>().ExplodeIntoScene(transform.gameObject, 15);
        gameObject.SetActive(false);
    }
}
