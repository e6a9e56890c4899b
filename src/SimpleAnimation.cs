/*
 * Tweens one float from a start value to a target over a duration, using a linear curve,
 * exponential ease curves or a random shake. Callers construct it, call Animate to begin, then
 * call Update every frame and read value. GetTime chooses the clock from fixedTime and
 * unscaledTime, and the clock must stay the same for the whole run. When step is above zero, each
 * computed value snaps to the nearest of step evenly spaced levels.
 */
using UnityEngine;
using System.Collections.Generic;
public class SimpleAnimation {

    public enum AnimationFunction
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        Shake
    };


	public AnimationFunction kind;
	public float startTime;
    public bool unscaledTime;
    public bool fixedTime;
	public float startValue;
	public float value; 
	/// <summary>
	/// For Shake this is the shake amplitude, not an end value.
	/// </summary>
	public float targetValue;
    /// <summary>
    /// Zero means no snapping.
    /// </summary>
    public int step;
	public float duration;
	public bool animating;			
    private List<float> stepValues;

    public SimpleAnimation(float startValue_, float target_, float duration_, AnimationFunction k_)
    {
        // Reads the clock before the time flags are set, and Animate takes a fresh start time
        // anyway.
        startTime = GetTime();
        fixedTime = false;
        unscaledTime = false;
        startValue = startValue_;
        value = startValue_;
        targetValue = target_;
        duration = duration_;
        kind = k_;
        step = 0;
        animating = false;
    }
    public SimpleAnimation(float startValue_, float target_, float duration_, AnimationFunction k_, bool fixedTime_, bool unscaledTime_)
    {
        startTime = GetTime();
        fixedTime = fixedTime_;
        unscaledTime = unscaledTime_;
        startValue = startValue_;
        value = startValue_;
        targetValue = target_;
        duration = duration_;
        kind = k_;
        step = 0;
        animating = false;
    }
    public SimpleAnimation(float startValue_, float target_, float duration_, AnimationFunction k_, bool fixedTime_, bool unscaledTime_, int step_)
    {
        startTime = GetTime();
        fixedTime = fixedTime_;
        unscaledTime = unscaledTime_;
        startValue = startValue_;
        value = startValue_;
        targetValue = target_;
        duration = duration_;
        kind = k_;
        step = step_;
        animating = false;
    }


    public void Animate()
    {
        Animate(startValue, targetValue, false);
    }
    public void Animate(bool overRide)
    {
        Animate(startValue, targetValue, overRide);
    }
    public void Animate(float startValue_, float targetValue_)
    {
        // Bookmark and Page slide from where they stand, turning back mid-slide.
        Animate(startValue_, targetValue_, true);
    }
	public void Animate(float startValue_, float targetValue_, bool overRide){
		// Without override, a request is ignored while a run is active or when value already
		// equals the target. With override, the tween restarts from startValue_ at once.
		if(overRide || (!animating && targetValue_ != value)){
			//reset the animation
			value = startValue_;
			startValue = startValue_;
			targetValue = targetValue_;
			startTime = GetTime();
			animating = true;
            if(step > 0)
            {
                // The snap levels depend on startValue, so they are rebuilt on every restart.
                stepValues = CalculateSteps((targetValue - startValue), step);
            }
		}else{
			return;				//don't animate yet
		}
	}

	public void Update(){
		if(animating){
			if(GetTime() < startTime + duration){
				float t = (GetTime() - startTime) / duration;
				float ts = GetTime() - startTime;
				
				switch(kind){
                    case AnimationFunction.Linear:
					    value = startValue + (targetValue - startValue) * t;
					    break;
                    case AnimationFunction.EaseIn:
                        // At t=0 the factor is 2^-10, about 0.001, so value starts just off
                        // startValue and reaches the full range at t=1.
                        value = (targetValue - startValue) * Mathf.Pow(2, 10 * ((ts) / duration - 1)) + startValue;
                        break;
                    case AnimationFunction.EaseOut:
                        // At half the duration the factor is 1-2^-5, about 0.97.
                        value = (targetValue - startValue) * (-Mathf.Pow(2, -10 * ts / duration) + 1) + startValue;
                        break;
                    case AnimationFunction.EaseInOut:
                        // ts is now measured in half-durations. For example, with a 2 s duration,
                        // 1.5 s elapsed gives ts 1.5, which takes the second branch with ts 0.5.
                        ts /= (duration / 2);
                        if(ts < 1)
                        {
                            value = (targetValue - startValue) / 2 * Mathf.Pow(2, 10 * (ts - 1)) + startValue;
                        }
                        else
                        {
                            ts--;
                            value = (targetValue - startValue) / 2 * (-Mathf.Pow(2, -10 * ts) + 2) + startValue;
                        }
                        break;
                    case AnimationFunction.Shake:
                        // A fresh random offset within plus or minus targetValue around startValue
                        // on each frame.
                        value = startValue + Random.Range(-targetValue, targetValue);
                        break;
				}
                if(step > 0)
                {
                    value = Step(value);
                }
			}else{
				// Once time runs out, value lands exactly on the target, or back on startValue for
				// Shake.
				value = targetValue;
                if (kind == AnimationFunction.Shake)
                {
                    value = startValue;
                }
				animating = false;
			}
		}
	}

    public float GetTime()
    {
        if (fixedTime)
        {
            if (unscaledTime)
                return Time.fixedUnscaledTime;
            else
                return Time.fixedTime;
        }
        else
        {
            if (unscaledTime)
                return Time.unscaledTime;
            else
                return Time.time;
        }
    }

    /// <summary>
    /// Linear search for the nearest level, where a tie keeps the earlier level. It requires
    /// stepValues, which Animate fills.
    /// </summary>
    public float Step(float value)
    {
        float closest = stepValues[0];
        foreach (float check in stepValues)
        {
            if (Mathf.Abs(value - check) < Mathf.Abs(value - closest))
            {
                closest = check;
            }
        }

        return closest;
    }

    /// <summary>
    /// The levels are startValue + i*range/step for i below step, so targetValue itself is not one
    /// of them. For example, start 0, range 10 and step 4 give 0, 2.5, 5 and 7.5.
    /// </summary>
    public List<float> CalculateSteps(float range, int step)
    {
        List<float> values = new List<float>();
        for (int i = 0; i < step; i++)
        {
            values.Add(startValue + i * (range / step));
        }

        return values;
    }

}
