/*
 * Moves the camera after a focus transform, with one of three states run each frame in Update.
 * Follow smooth-damps toward the focus plus a vertical offset and a horizontal look-ahead, then
 * snaps to pixels; Shake jitters randomly around the focus; Pause holds still. Shake and HitStop
 * enter a state for a set time, after which Update returns to Follow. The vertical offset target
 * changes with dialogue, and the focus can be switched to the player, a scene's alternate point or
 * any transform.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    public enum CameraState {Follow, Shake, Pause};
    private CameraState mystate;
    private CameraState prevState;

    public float damping = 1f;
    public float lookAheadFactor = 3f;
    public float lookAheadReturnSpeed = 0.5f;
    public float lookAheadMoveThreshold = 0.5f;
    private float m_OffsetZ;
    public Vector3 m_LastTargetPosition;
    private Vector3 m_CurrentVelocity;
    private Vector3 m_LookAheadPos;

    public Transform focus;

    private float stateTime;
    private float stateDuration;

    private float shakeIntensity;

    private float offset;
    private float activeOffset;

    // Use this for initialization
    void Start () {
        if (focus == null) {
            // Falls back to the first SpriteRenderer found under the object named Armin; if that
            // object or renderer is missing, this throws.
            focus = GameObject.Find("Armin").GetComponentInChildren<SpriteRenderer>().transform;
        }
        m_LastTargetPosition = focus.position;
        // Both Follow and Shake aim at the focus's z plus this gap, keeping the camera's starting
        // depth relative to the focus.
        m_OffsetZ = (transform.position - focus.position).z;
        mystate = CameraState.Follow;
    }
	
	void Update () {
        if (focus == null) {
            focus = GameObject.Find("Armin").GetComponentInChildren<SpriteRenderer>().transform;
        }

        if(Engine.isInDialogue)
        {
            offset = -0.26f;
        } else
        {
            offset = 0.4f;
        }
        
        // activeOffset persists between frames and is the value Follow and Shake add to the
        // focus's y; offset is only the target handed to Helpers.EaseDecel.
        activeOffset = Helpers.EaseDecel(activeOffset, offset, 0.2f);

        // A duration of 0 means the state lasts until changed. Example: Shake(0.3) at time 10
        // returns to Follow on the first frame after time 10.3.
        if (Time.time - stateTime > stateDuration && stateDuration != 0)
        {
            SetState(CameraState.Follow);
        }

        if (mystate.Equals(CameraState.Follow))
        {
            DoFollow();
        } else if (mystate.Equals(CameraState.Shake))
        {
            DoShake();
        }else if (mystate.Equals(CameraState.Pause))
        {
            DoPause();
        }
	}


    public void SetState(CameraState state)
    {
       SetState(state, 0);
    }

    public void SetState(CameraState state, float duration)
    {
        // Requesting the current state does nothing, so calling Shake while already shaking keeps
        // the old start time and duration; only the intensity set by Shake changes.
        if (!mystate.Equals(state))
        {
            stateTime = Time.time;
            stateDuration = duration;

            if (state.Equals(CameraState.Follow))
            {
                mystate = CameraState.Follow;
            }else if (state.Equals(CameraState.Shake))
            {        
                mystate = CameraState.Shake;
            }else if (state.Equals(CameraState.Pause))
            {
                mystate = CameraState.Pause;
            }
        }
    }

    private void DoFollow()
    {
        // only update lookahead pos if the focus moved further than the threshold
        float xMoveDelta = (focus.position - m_LastTargetPosition).x;

        bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

        // Past the threshold the look-ahead jumps to lookAheadFactor units toward the movement,
        // e.g. 3 units right; otherwise it decays to zero at lookAheadReturnSpeed per second,
        // taking 6 seconds from 3 at 0.5.
        if (updateLookAheadTarget)
        {
            m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
        }
        else
        {
            m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
        }


        Vector3 focusPos = new Vector3(focus.position.x, focus.position.y + activeOffset, focus.position.z);
        Vector3 aheadTargetPos = focusPos + m_LookAheadPos + Vector3.forward * m_OffsetZ;
        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, damping);


        transform.position = newPos;
        transform.position = Helpers.PixelPerfect(transform.position);


        // Stored after moving, so the next frame's delta is the focus's motion over one frame.
        m_LastTargetPosition = focus.position;

    }

    private void DoShake()
    {
        // Skipped while the game is paused so the camera does not jitter with time stopped. The
        // camera keeps its saved depth offset from the focus.
        if (Time.timeScale != 0) {
            transform.position = focus.position + new Vector3(Random.Range(-shakeIntensity, shakeIntensity), Random.Range(-shakeIntensity, shakeIntensity) + activeOffset, m_OffsetZ);
        }
    }


    /// <summary>
    /// Empty, so while paused the camera holds its position until the duration ends.
    /// </summary>
    private void DoPause()
    {
    }

    public void HitStop(float duration)
    {
        SetState(CameraState.Pause, duration);
    }

    public void Shake(float duration)
    {
        SetState(CameraState.Shake, duration);
        // Shake without an intensity uses 0.02 units, the same as Shake(duration, 2).
        shakeIntensity = 0.02f;
    }

    public void Shake(float duration, float intensityInPixels)
    {
        SetState(CameraState.Shake, duration);
        // Pixels are converted at 100 per unit: 3 pixels gives up to 0.03 units of jitter on each
        // axis.
        shakeIntensity = intensityInPixels * 0.01f;
    }

    public void FocusAlt()
    {
        focus = GameObject.Find("Scene Instances").GetComponent<SceneInstances>().altCameraFocus;
    }

    public void FocusArmin()
    {
        focus = Engine.armin.transform;
    }

    public void Focus(Transform t)
    {
        focus = t;
    }
       

}
