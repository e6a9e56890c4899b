/*
 * Training dummy that reacts to the player's hits. The first two hits of a combo play a knock
 * reaction with a hit stop on the camera, itself and the player. Later hits play a plain hit
 * reaction, and the combo resets once the idle sheet is back. A quest flag decides at start
 * whether it idles or shows the end of its explosion. A "TriggerCrow" frame message starts its
 * sequence.
 */
using UnityEngine;

public class Scarecrow : MonoBehaviour
{

    public Retro.Sheet s_idle;
    public Retro.Sheet s_knock;
    public Retro.Sheet s_hit;
    public Retro.Sheet s_explode;

    

    private TelnorixAnimator reader;
    private SequencePlayer sequencePlayer;

    bool combo;
    int comboCount;

    public GameObject drop;
    public QuestFlag flag;

    // Use this for initialization
    void Start()
    {
        reader = GetComponent<TelnorixAnimator>();
        sequencePlayer = GetComponent<SequencePlayer>();
        if(!GameSystem.data.CheckQuestFlag(flag))
        {
            reader.Play(s_idle, 0.3f);
        }
        else
        {
            // Starts two frames before the end of the explode sheet, so a finished quest shows the
            // destroyed dummy at once.
            reader.Play(s_explode, s_explode.spriteList.Count - 2, 1, 12f, false, false);
        }
        combo = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Any frame on the idle sheet clears the combo, so only hits that land before a knock
        // returns to idle count toward it.
        if(reader.mySheet == s_idle)
        {
            combo = false;
            comboCount = 0;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (Engine.IsArmin(collision))
        {
            // Example: a third hit while a knock is still playing gets the hit reaction with no
            // hit stop.
            if (comboCount < 2)
            {
                reader.PlayTransition(s_knock, 8f, s_idle, 0.3f, true, true);
                FindObjectOfType<Camera>().SendMessage("HitStop", Engine.standardHitStop);
                StartCoroutine(reader.HitStop(Engine.standardHitStop));
                StartCoroutine(Engine.player.GetComponent<TelnorixAnimator>().HitStop(Engine.standardHitStop));
                combo = true;
                comboCount++;
            }
            else
            {
                reader.PlayTransition(s_hit, 6f, s_idle, 0.3f, true, true);
            }
            
        }
    }

    public void ApplyFrameProperties(Retro.Properties props)
    {
        if (props.message.Equals("TriggerCrow"))
        {
            TriggerCrow();
        }
    }

    public void Explode()
    {
        reader.Play(s_explode, false);
        GameObject.Find("GameEngine").GetComponent<Engine>().DropGeneric(drop, drop, 1f, new Vector2(-1.3f, 0.7f));
        // Setting the flag makes every later Start skip straight to the exploded frames.
        GameSystem.data.SetQuestFlag(flag, true);
    }

    void TriggerCrow()
    {
        sequencePlayer.BeginSequence();
    }

    void PushBack()
    {
        Engine.player.GetComponent<Rigidbody2D>().velocity = new Vector2(-4f, 0f);
    }
}
