using UnityEngine;

public class OutsideDoggo : MonoBehaviour
{

    public TelnorixAnimator animator;
    public Retro.Sheet sit;
    public Retro.Sheet run;
    public QuestFlag chaseFuji;
    public QuestFlag commotionFlag;

    // Start is called before the first frame update
    void Start()
    {
        // Hidden once the commotion flag is set unless chaseFuji is also set; both flags are read
        // only at start.
        if (!GameSystem.data.CheckQuestFlag(chaseFuji) && GameSystem.data.CheckQuestFlag(commotionFlag))
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Sit() {
        animator.Play(sit, true);
    }

    public void Run() {
        animator.Play(run, 16, true);
    }
}
