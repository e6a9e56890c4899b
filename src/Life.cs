using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Health and energy of a body that can be hit. A hit takes its damage and hit stop from the
/// hitting box's properties, tells the body's scripts through TakeDamage and, at zero health,
/// PrepareToDie; the scripts then call their own Die.
/// </summary>
public class Life : MonoBehaviour {

    public int health;
    public int maxHealth;
    public float energy;
    public float maxEnergy;

    // Set when health reaches zero and PrepareToDie has been sent; Revive clears it.
    public bool dying;

    // Boxes that have hit this body; each stays banned until Engine.Unban hands it back.
    private List<Collider2D> banned;

    private float invulnerableUntil;

    private bool armoured;
    private float armouredUntil;

    void Awake() {
        // Made here, not where it is declared, so every instance and every copy of a prefab keeps
        // its own list.
        banned = new List<Collider2D>();
    }

    void Start() {
        // In Start, after every Awake of the scene, so the Engine has made its list of alives.
        Engine.AddToAlives(this);
    }

    void OnDestroy() {
        Engine.RemoveFromAlives(this);
    }

    /// <summary>
    /// A hit by a box: damage and hit stop come from the box's ColliderInfo properties.
    /// </summary>
    public void GetHurt(Collider2D col) {
        GetHurt(col, col.GetComponent<Retro.ColliderInfo>().GetProperties());
    }

    /// <summary>
    /// A hit with no box, such as running into a wall: only this body takes the damage and the
    /// hit stop.
    /// </summary>
    public void GetHurt(List<Retro.BoxProperty> props) {
        if (IsVulnerable() && !IsArmoured()) {
            float hitStop = TakeHit(null, props);
            GetComponent<TelnorixAnimator>().HitStop(hitStop);
        }
    }

    /// <summary>
    /// A hit by a box with the given properties in place of the box's own. The box is banned
    /// from hitting again; the attacker, the object owning the box, is held by the same hit stop
    /// and told HitConfirm.
    /// </summary>
    public void GetHurt(Collider2D col, List<Retro.BoxProperty> props) {
        if (IsVulnerable() && !IsArmoured() && !banned.Contains(col)) {
            banned.Add(col);
            float hitStop = TakeHit(col, props);
            GetComponent<TelnorixAnimator>().HitStop(hitStop);

            TelnorixAnimator attacker = col.GetComponentInParent<TelnorixAnimator>();
            attacker.HitStop(hitStop);
            attacker.SendMessage("HitConfirm", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Takes the "damage" property off health, sends TakeDamage with the hitting box and, the
    /// first time health is down to zero, PrepareToDie. Returns the hit stop in seconds: the
    /// "hitstop" property counts standard hit stops.
    /// </summary>
    private float TakeHit(Collider2D col, List<Retro.BoxProperty> props) {
        health -= (int)GetProperty(props, "damage");

        // The hitting box is a BoxCollider2D, so this reaches TakeDamage(BoxCollider2D).
        SendMessage("TakeDamage", col);

        if (health <= 0 && !dying) {
            dying = true;
            // Not every body has PrepareToDie: some watch their health themselves.
            SendMessage("PrepareToDie", SendMessageOptions.DontRequireReceiver);
        }

        return GetProperty(props, "hitstop") * Engine.standardHitStop;
    }

    /// <summary>
    /// The float value of the named property, or 0 when the box has none.
    /// </summary>
    private float GetProperty(List<Retro.BoxProperty> props, string name) {
        float value = 0;
        foreach (Retro.BoxProperty p in props) {
            if (p.name.Equals(name)) {
                value = p.floatVal;
            }
        }
        return value;
    }

    /// <summary>
    /// Lets the box hit this body again.
    /// </summary>
    public void Unban(Collider2D col) {
        banned.Remove(col);
    }

    /// <summary>
    /// Never past maxHealth.
    /// </summary>
    public void GiveHealth(int amount) {
        health = Mathf.Min(health + amount, maxHealth);
    }

    /// <summary>
    /// Never past maxEnergy.
    /// </summary>
    public void GiveEnergy(float amount) {
        energy = Mathf.Min(energy + amount, maxEnergy);
    }

    /// <summary>
    /// Never below zero, so a run or dash that drains energy stops at exactly 0.
    /// </summary>
    public void SpendEnergy(float amount) {
        energy = Mathf.Max(energy - amount, 0);
    }

    /// <summary>
    /// No hit lands for the given seconds from now.
    /// </summary>
    public void Invulnerable(float duration) {
        invulnerableUntil = Time.time + duration;
    }

    public bool IsVulnerable() {
        return Time.time >= invulnerableUntil;
    }

    /// <summary>
    /// Armoured, no hit lands until armour is set off again.
    /// </summary>
    public void SetArmoured(bool armour) {
        SetArmoured(armour, Mathf.Infinity);
    }

    /// <summary>
    /// Armoured for the given seconds at most, or until armour is set off again.
    /// </summary>
    public void SetArmoured(bool armour, float duration) {
        armoured = armour;
        armouredUntil = Time.time + duration;
    }

    private bool IsArmoured() {
        return armoured && Time.time < armouredUntil;
    }

    /// <summary>
    /// Back to full health and alive, for a body that is used again after dying.
    /// </summary>
    public void Revive() {
        health = maxHealth;
        dying = false;
    }
}
