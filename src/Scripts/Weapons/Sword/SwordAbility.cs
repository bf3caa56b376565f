/*
 * Gives the player a movement speed bonus while this ability exists and, when the base class fires
 * the ability, spawns the whirl prefab as a child with a Whirl component. The bonus is removed on
 * onSave and restored on onSaveFinished.
 */
using Unity.VisualScripting;
using UnityEngine;

//Spawns a funny spining Whirl around myself
public class SwordAbility : WeaponAbility
{
    [SerializeField] Transform whirlPf;
    private const float MovementSpeedMod = 0.1f;


    protected override void Start()
    {
        PlayerStats.onSave += forSaveBefore;
        PlayerStats.onSaveFinished += forSaveAfter;
        AbilityAnimationTime = 2f;
        coolDown = 5f;
        GameManager.instance.playerStats.ChangeMovementSpeed(MovementSpeedMod);
        // Runs last because the base Start sends coolDown to the cooldown event, so coolDown must
        // already be 5 here.
        base.Start();
    }

    void forSaveBefore(bool useless)
    {
        GameManager.instance.playerStats.ChangeMovementSpeed(-MovementSpeedMod);
    }

    void forSaveAfter(bool useless)
    {
        GameManager.instance.playerStats.ChangeMovementSpeed(MovementSpeedMod);
    }

    //Sapwns a given Whirl
    protected override void OnAbilityUse()
    {
        base.OnAbilityUse();
        Instantiate(whirlPf, transform).AddComponent<Whirl>();
    }

    private void OnDestroy()
    {
        PlayerStats.onSave -= forSaveBefore;
        PlayerStats.onSaveFinished -= forSaveAfter;
        GameManager.instance.playerStats.ChangeMovementSpeed(-MovementSpeedMod);
    }
}
