/*
 * A ScriptableObject asset that holds an output Insignia.Item, the list of items it requires, and
 * a serialized id that is set and read only through SetID and GetID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Design : ScriptableObject {
    [SerializeField]
    private string id;
    public enum Status {
        Unknown, Known, Forged
    }

    public Insignia.Item output;
    public List<Insignia.Item> requirements;
    public void SetID (string id_) {
        id = id_;
    }
    public string GetID() {
        return id;
    }
}
