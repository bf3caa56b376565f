/*
 * Collects the Animator of every grandchild (module, then tile) in Awake and switches them all off
 * at Start. It switches them and the water audio on while a collider tagged "PlayerSeeHitBox"
 * overlaps the trigger, and off again when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;


//controller for all water tiles in area, plays their animation only while the player sees them
public class WaterAnimController : MonoBehaviour
{

    List<Animator> waterAnimList = new List<Animator>();

    private void Awake()
    {
        // Only two levels are walked. Tiles nested deeper than module children are not collected.
        foreach (Transform waterModule in transform)
        {
            foreach (Transform waterTile in waterModule)
            {
                waterAnimList.Add(waterTile.GetComponent<Animator>());

            }
        }
    }
    private void Start()
    {
        // Water starts still and silent until the player's view hitbox enters.
        changeAnim(false);
    }

    private void changeAnim(bool enable)
    {
        AudioManager.Instance.PlayWater(enable);
        foreach (Animator wAnimation in waterAnimList)
        {
            wAnimation.enabled = enable;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "PlayerSeeHitBox")
        {
            changeAnim(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "PlayerSeeHitBox")
        {
            changeAnim(false);
        }
    }
}
