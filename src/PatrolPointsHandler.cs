/*
 * Keeps a looped list of patrol transforms and a cursor into it. Callers read the current point
 * with GetCurrentPoint and move the cursor with AdvanceNextPoint, whose mode chooses a sequential,
 * random or target-relative step. Indexes wrap at both ends, so the first and last points count as
 * neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatrolPointsHandler : MonoBehaviour
{
    public enum PatrolMode { 
        Ordered,
        Random,
        ChaseOrdered,
        FleeOrdered
    }

    public List<Transform> points;
    public Transform target;
    public PatrolMode mode;
    private int currentPointIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Throws on an empty points list, since the index starts at 0.
    /// </summary>
    public Transform GetCurrentPoint() { 
        return points[currentPointIndex];
    }

    public void AdvanceNextPoint() { 
        switch (mode) { 
            case PatrolMode.Ordered:
                currentPointIndex++;
            break;
            case PatrolMode.Random:
                currentPointIndex = Random.Range(0, points.Count);
            break;
            case PatrolMode.ChaseOrdered:
                // Chase steps toward whichever neighbour is nearer the target in 2D, and a tie
                // steps backward. For example, next at distance 2 and previous at 5 gives +1.
                if (Vector2.Distance(target.position, PeekNextPoint().position) < Vector2.Distance(target.position, PeekPreviousPoint().position))
                {
                    currentPointIndex++;   
                }
                else { 
                    currentPointIndex--;
                }
                break;
            case PatrolMode.FleeOrdered:
                // Flee runs the same comparison but steps away from the nearer neighbour.
                if (Vector2.Distance(target.position, PeekNextPoint().position) < Vector2.Distance(target.position, PeekPreviousPoint().position))
                {
                    currentPointIndex--;
                }
                else
                {
                    currentPointIndex++;
                }
                break;
        }

        // Wrapping lets Ordered loop back to 0, and a chase or flee step past either end lands on
        // the far end. Random already stays in range.
        if (currentPointIndex > points.Count - 1) { 
            currentPointIndex = 0;
        }
        if (currentPointIndex < 0) { 
            currentPointIndex = points.Count - 1;
        }
    }

    public Transform PeekPreviousPoint() { 
        int index = currentPointIndex - 1;
        if (index < 0) {
            index = points.Count - 1;
        }
        return points[index];
    }

    
    public Transform PeekNextPoint() { 
        int index = currentPointIndex + 1;
        if (index > points.Count - 1) {
            index = 0;
        }
        return points[index];
    }
}
