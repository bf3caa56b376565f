/*
 * Tracks the non-player IDamageable objects inside this object's 2D trigger. Entering adds one to
 * currentTargets and raises foundTarget, and leaving removes it and raises targetLeft.
 * GetCurrentTargets returns a copy, so callers can change it freely.
 */
using System.Collections.Generic;
using UnityEngine;

// On a child of the player with a trigger collider (the range the player sees): enemies inside it are the current targets.
public class TargetManager : MonoBehaviour
{
    public static TargetManager instance { get; private set; }

    public delegate void OnTargetFound(Transform target);
    public static event OnTargetFound foundTarget;
    public delegate void OnTargetLeft(Transform target);
    public static event OnTargetLeft targetLeft;

    private List<Transform> currentTargets = new List<Transform>();

    private void Awake()
    {
        instance = this;
    }

    public List<Transform> GetCurrentTargets()
    {
        return new List<Transform>(currentTargets);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        IDamageable damageable = col.GetComponent<IDamageable>();
        // Each transform is listed only once, so a repeated enter raises no second foundTarget.
        if (damageable == null || damageable.isPlayer() || currentTargets.Contains(col.transform)) return;

        currentTargets.Add(col.transform);
        foundTarget?.Invoke(col.transform);
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        // Remove returns false for anything never listed, so only tracked targets raise
        // targetLeft.
        if (!currentTargets.Remove(col.transform)) return;

        targetLeft?.Invoke(col.transform);
    }
}
