/*
 * Fires a line of fire trails from the ability's position toward the mouse, one every 0.1 s and
 * one unit apart, and closes it with a 3x3 ring of trails either after 20 steps or when a trail
 * reports hitting a wall.
 */
using System.Collections;
using Unity.VisualScripting;
using UnityEngine;

// Creates a Series of Lava Circles running away from me
public class WhipAbility : WeaponAbility
{
    [SerializeField] private Transform FireTrailPf;
    private bool isSpawning;
    private const float distForFinalRing = 0.1f;
    private const int maxCountOfTrails = 20;

    protected override void Start()
    {
        AbilityAnimationTime = 0;
        coolDown = 5;
        WhipFireTrail.hitAWall += FinalFireRing;
        base.Start();
    }

    // Creates a full ring of circles if something is hit
    public void FinalFireRing(Vector2 pos)
    {
        // isSpawning lets only the first ring of a use through and, once cleared, stops the delay
        // chain.
        if (isSpawning == false)
        {
            return;
        }
        isSpawning = false;
        int circlesInRing = 9;

        // Walks a 3x3 grid with 0.1 spacing around pos: after the centre at i == 0, offsets run
        // (-1,1), (0,1), (1,1), (-1,0), (1,0), (-1,-1), (0,-1), (1,-1), with (0,0) skipped by the
        // bump below.
        int X_offSpawClc = -1; // to sapwn the Rign keep it starting in the middle 
        int Y_offSpawClc = 1;// to sapwn the Rign keep it starting in the middle 
        for (int i = 0; i < circlesInRing; i++)
        {

            if (i == 0)
            {
                SpawnWhipFireTrail(pos);
                continue;
            }


            Vector2 tempPos = pos + Vector2.up * (distForFinalRing * Y_offSpawClc) + Vector2.right * (distForFinalRing * X_offSpawClc);
            SpawnWhipFireTrail(tempPos);


            X_offSpawClc++;
            if (X_offSpawClc == 2)
            {
                X_offSpawClc = -1;
                Y_offSpawClc--;
            }

            if (Y_offSpawClc == 0 && X_offSpawClc == 0)
            {
                X_offSpawClc++;
            }

            if (Y_offSpawClc == -2)
            {
                Y_offSpawClc = 0;
            }
        }
    }

    private void OnDestroy()
    {
        WhipFireTrail.hitAWall -= FinalFireRing;
    }

    //Created by coroutines created trails in a line
    protected override void OnAbilityUse()
    {
        base.OnAbilityUse();
        isSpawning = true;
        Vector2 dir = ((Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - GameManager.instance.Player.position)).normalized;
        StartCoroutine(delay(transform.position, dir));
    }

    IEnumerator delay(Vector2 pos, Vector2 dir, int count = 0)
    {
        if (isSpawning == false)
        {
            yield break;
        }
        // distForFinalRing doubles as the 0.1 s spawn interval here.
        yield return new WaitForSeconds(distForFinalRing);
        if (isSpawning == false)
        {
            yield break;
        }

        // Trail n is placed n units along dir from the start; at n = 20 the ring is spawned there
        // instead of a trail.
        int count2 = count + 1;

        if (count2 >= maxCountOfTrails)
        {
            FinalFireRing(pos + dir * count2);
            yield break;
        }

        SpawnWhipFireTrail(pos + dir * count2);

        StartCoroutine(delay(pos, dir, count2));

    }

    private void SpawnWhipFireTrail(Vector2 pos) //Spawns the circles
    {
        // Spawns under the shared static container, not under this ability, and snaps to the
        // nearest navmesh point.
        WhipFireTrail whipFireTrail = Instantiate(FireTrailPf, WeaponsAbilityManager.Instance.WeaponsAbilityStaticContainer).AddComponent<WhipFireTrail>();
        whipFireTrail.transform.position = GetNavMesh.instance().getNearestNavMesh(pos);
    }
}
