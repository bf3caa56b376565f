using UnityEngine;

//Puts 'the death' debuff on each enemy in reach, each one dying with it gives a skeleton companion
public class ScytheAbility : WeaponAbility
{
    private const int theDeathDebuff = 3;

    protected override void Start()
    {
        AbilityAnimationTime = 0;
        coolDown = 5f;
        base.Start();
    }

    protected override void OnAbilityUse()
    {
        base.OnAbilityUse();
        foreach (Transform target in TargetManager.instance.GetCurrentTargets())
        {
            if (target.GetComponent<IDebuffable>() != null)
            {
                target.GetComponent<IDebuffable>().SetDebuff(DebuffsManager.GlobalDebuffTimer, 0, theDeathDebuff);
            }
        }
    }
}
