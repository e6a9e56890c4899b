/*
 * Draws a boss health bar that follows the camera and shows the health fraction of the linked
 * Life. Start sizes the bar and places its end cap from maxHealth. Update passes health over
 * maxHealth to UpdateHealth each frame. LateUpdate pins the whole bar at a fixed offset from the
 * camera after other movement for the frame.
 */
using UnityEngine;

public class BossHealth : MonoBehaviour
{
    public GameObject health_bar_object;
    public GameObject health_value_object;
    public GameObject health_cap_object;

    private Transform health_bar;
    private Transform health_value;
    private Transform health_cap;

    public Life life;

    private float originX;

    private float health;

    private float energy;

    private float pixelsPerPoint = 0.1f;

    void Start ()
    {
        health_bar = health_bar_object.transform;
        health_value = health_value_object.transform;
        health_cap = health_cap_object.transform;

        originX = health_bar_object.transform.position.x;

        //adjust health cap
        health_cap.position = new Vector2(originX + transform.localScale.x * life.maxHealth * pixelsPerPoint / health_cap.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit, health_cap.position.y);
        // The cap above is moved by the bar's length, which is maxHealth times pixelsPerPoint
        // scaled by this object's x scale and divided by the cap sprite's pixels per unit; here
        // the same product, such as 100 × 0.1 = 10, becomes the bar's x scale.
        health_bar.localScale = new Vector2(life.maxHealth * pixelsPerPoint, 1);
    }

    void Update ()
    {
        UpdateHealth((float)life.health / (float)life.maxHealth);
    }

    void LateUpdate()
    {
        transform.position = Engine.camera.transform.position + new Vector3(0.6f, 1.18f);
    }

    public void UpdateHealth (float val)
    {
        if (val > 100)
        {
            val = 100;
        }
        if (val < 0)
        {
            val = 0;
        }

        // health keeps the displayed value between frames and is passed back to Helpers.EaseDecel
        // with the new target, so each frame's value depends on the previous one as well as on
        // val.
        health = Helpers.EaseDecel(health, val, 0.3f);

        // The filled part is the displayed fraction of the full bar's x scale, for example 0.5 ×
        // 10 = 5.
        health_value.localScale = new Vector2(health*health_bar.localScale.x, 1);
    }
}
