/*
 * Keeps a list of holy stones, fed by HolyStone's static spawned and destroyed events, and
 * remembers the type of the stone added last. That list lets every tracked stone switch to that
 * type at once, or lets the player teleport to a stone under the cursor. The handlers are attached
 * in Awake and detached in OnDestroy, so the static events drop this instance when it is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaladinManager : MonoBehaviour
{
    public static PaladinManager instance { get; private set; }
    private List<HolyStone> currentHolyStones = new List<HolyStone>();
    private HolyStone.StoneType lastType = HolyStone.StoneType.Idle;

    private void Awake()
    {
        instance = this;
        HolyStone.spawned += AddStones;
        HolyStone.destroyed += RemoveStones;
        lastType = HolyStone.StoneType.Idle;
    }
    public void ActivateAllHolyStone()
    {
        // The loop runs over a copy so the list can change without breaking enumeration. Nothing
        // is changed while lastType is Idle.
        foreach (HolyStone stone in new List<HolyStone>(currentHolyStones))
        {
            if (lastType == HolyStone.StoneType.Idle)
            {
                return;
            }

            stone.Type = lastType;
        }
    }
    public void JumpToNearestStone()
    {
        Vector2 dest = getNearestStonePos();
        // getNearestStonePos returns positive infinity when no stone is in range, and that cancels
        // the jump.
        if (float.IsPositiveInfinity(dest.x)) { return; }
        GameManager.instance.Player.position = GetNavMesh.instance().getNearestNavMesh(dest);
    }
    private Vector2 getNearestStonePos() 
    {
        Vector2 mosPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 nearest = Vector2.positiveInfinity;
        foreach (HolyStone stone in new List<HolyStone>(currentHolyStones))
        {
            // Only stones within 0.3 units of the cursor count. The infinite starting value lets
            // the first such stone win, and closer ones replace it. Example: stones 0.1 and 0.25
            // away pick the 0.1 one.
            if (Vector2.Distance(stone.transform.position, mosPos) < 0.3f && Vector2.Distance(stone.transform.position, mosPos) < Vector2.Distance(nearest, mosPos))
            {
                nearest = stone.transform.position;
            }
        }
        return nearest;
    }
    private void AddStones(HolyStone stone)
    {
        // Duplicate spawn events are ignored, so a stone is listed once and lastType changes only
        // for a new stone.
        if (!currentHolyStones.Contains(stone))
        {
            currentHolyStones.Add(stone);
            lastType = stone.Type;
        }
    }
    private void RemoveStones(HolyStone stone)
    {
        if (currentHolyStones.Contains(stone))
        {
            currentHolyStones.Remove(stone);
        }
    }
    private void OnDestroy()
    {
        HolyStone.spawned -= AddStones;
        HolyStone.destroyed -= RemoveStones;
    }
}
