/*
 * Each frame, eases the bar's horizontal scale toward the health fraction of a Life found by
 * object name.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    private SpriteRenderer bar;
    private Life life;

    private float value = 1;

    private void Start()
    {
        bar = transform.GetComponent<SpriteRenderer>();
        life = GameObject.Find("Armin").GetComponent<Life>();
    }

    private void Update()
    {
        // The float cast makes the division fractional. For example, 30 of 40 gives 0.75.
        UpdateHealth(life.health / (float)life.maxHealth);
    }

    public void UpdateHealth(float val)
    {
        if (val > 100)
        {
            val = 100;
        }
        if (val < 0)
        {
            val = 0;
        }
        value = Helpers.EaseDecel(value, val, 0.3f);
        transform.localScale = new Vector3(value, 1, 1);
    }
}
