/*
 * Fades in one of four captions according to how far right the player is past five markers, and
 * keeps the caption object centred on the camera.
 */
using UnityEngine;
using UnityEngine.UI;

//Shows a caption on the screen for events the player should pay attention to.
public class CaptionsLogic : MonoBehaviour
{
    public Transform marker1;
    public Transform marker2;
    public Transform marker3;
    public Transform marker4;
    public Transform marker5;

    public Text caption1;
    public Text caption2;
    public Text caption3;
    public Text caption4;

    private Text focus;

    // Start is called before the first frame update
    void Start()
    {
        focus = caption1;
    }

    // Update is called once per frame
    void Update()
    {
        // Each caption that is not focused is stepped toward alpha 0 through Helpers.Step; the
        // focused one, below, is stepped toward 1.
        if(focus != caption1)
        {
            caption1.color = new Color(caption1.color.r, caption1.color.g, caption1.color.b, Helpers.Step(caption1.color.a, 0, 0.2f, 5));
        }
        if (focus != caption2)
        {
            caption2.color = new Color(caption2.color.r, caption2.color.g, caption2.color.b, Helpers.Step(caption2.color.a, 0, 0.2f, 5));
        }
        if (focus != caption3)
        {
            caption3.color = new Color(caption3.color.r, caption3.color.g, caption3.color.b, Helpers.Step(caption3.color.a, 0, 0.2f, 5));
        }
        if (focus != caption4)
        {
            caption4.color = new Color(caption4.color.r, caption4.color.g, caption4.color.b, Helpers.Step(caption4.color.a, 0, 0.2f, 5));
        }
        focus.color = new Color(focus.color.r, focus.color.g, focus.color.b, Helpers.Step(focus.color.a, 1, 0.2f, 5));

        // Markers are tested from the rightmost down and expected in increasing x order: a player
        // between marker3 and marker4 focuses caption3, and past marker5 the last focus stays.
        if(Engine.player.transform.position.x > marker5.position.x)
        {

        } else if (Engine.player.transform.position.x > marker4.position.x)
        {
            focus = caption4;
        } else if (Engine.player.transform.position.x > marker3.position.x)
        {
            focus = caption3;
        } else if (Engine.player.transform.position.x > marker2.position.x)
        {
            focus = caption2;
        } else if (Engine.player.transform.position.x > marker1.position.x)
        {
            focus = caption1;
        }
        else {
            // Left of marker1 the focused caption is made fully transparent at once instead of
            // stepped.
            focus.color = new Color(focus.color.r, focus.color.g, focus.color.b, 0);
        }

    }

    private void LateUpdate()
    {
        try
        {
            // The two-argument Vector3 sets z to 0. Any exception, such as a missing main camera,
            // is logged instead of stopping the frame.
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
        } catch(System.Exception e) {
            Debug.Log(e);
        }
    }
}
