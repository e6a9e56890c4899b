/*
 * Hands out a fixed list of spines in round-robin order, reached through the static current
 * instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Retro;

public class HedgehogSpinePool : MonoBehaviour
{
    public static HedgehogSpinePool current;

    public Sheet parry;

    public List<HedgehogSpine> spines;

    private int index = 0;

    private void Awake()
    {
        current = this;
    }

    public void SpawnSpine(Vector3 pos, Sheet s, bool faceRight)
    {
        // With three spines, successive calls use 0, 1, 2, 0; an empty list throws on the modulo.
        spines[index % spines.Count].Initialise(pos, s, faceRight);
        index++;
    }
}
