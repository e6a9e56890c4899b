/*
 * Animates and moves a platform that can fall, land and be broken. Fall makes the Rigidbody2D
 * dynamic and starts the falling animation unless ground is already below. Update calls Land,
 * which makes the body kinematic again, once IsGrounded finds ground while the falling sheet is
 * showing. Trigger contacts from layers 15 or 13 play hit animations, and on the third hit the
 * broken sheet.
 */
using UnityEngine;
using Retro;


public class GoatPlatform : MonoBehaviour
{
    public Sheet stable;
    public Sheet fall_transition;
    public Sheet falling;
    public Sheet fallen;
    public Sheet hit;
    public Sheet broken;

    private TelnorixAnimator animator;

    private bool grounded = false;
    private int hitsTaken = 0;

    [SerializeField]
    private LayerMask whatIsGround;                          // A mask determining what is ground to the character




    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<TelnorixAnimator>();
    }

    // Update is called once per frame
    void Update()
    {
        if(IsGrounded() && animator.GetSheet() == falling)
        {
            Land();
        }
    }

    public void Fall()
    {
        // Dynamic lets gravity move the body, and a platform that is already grounded ignores the
        // call.
        if(!IsGrounded())
        {
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            animator.PlayTransition(fall_transition, 8, falling, 10, true);
        }

    }

    public void Land()
    {
        animator.Play(fallen, true);
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
    }

    public bool IsGrounded()
    {
        // The two corners span a box 0.4 wide, from 0.16 to 0.48 below the pivot; at (1, 2) it
        // covers x 0.8 to 1.2 and y 1.52 to 1.84.
        Vector2 min = new Vector2(transform.position.x - 0.2f, transform.position.y - 0.16f);
        Vector2 max = new Vector2(transform.position.x + 0.2f, transform.position.y - 0.48f);

        Collider2D[] cols = Physics2D.OverlapAreaAll(min, max, whatIsGround);
        for(int i = 0; i < cols.Length; i++)
        {
            // Colliders on this object or on its direct children are skipped, so the platform does
            // not count itself as ground.
            if(cols[i].gameObject != gameObject)
            {
                if(cols[i].transform.parent != null)
                {
                    if(cols[i].transform.parent.gameObject != gameObject)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.transform.gameObject.layer == 15 || col.transform.gameObject.layer == 13)
        {
            if(animator.GetSheet() != broken)
            {
                // hitsTaken counts only the first two hits, and each of those returns to fallen;
                // the third plays broken, and later hits are ignored while the animator reports
                // broken.
                if(hitsTaken < 2)
                {
                    animator.PlayTransition(hit, 10, fallen, 10, false, false);
                    hitsTaken++;
                }
                else
                {
                    animator.PlayTransition(hit, 10, broken, 10, false, true);
                }
            }
        }
    }


}
