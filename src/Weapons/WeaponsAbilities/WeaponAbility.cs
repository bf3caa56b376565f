using UnityEngine;

// Is the parent Class for all Subtypes

public class WeaponAbility : MonoBehaviour
{
    #region DelegatesAndEvents
    public delegate void OnCooldown(float cooldown);
    public static event OnCooldown cooldown;
    public delegate void OnWeaponAbilityUse(float animationTime, int whichWeapon);
    public static event OnWeaponAbilityUse usedWeaponAbility;
    #endregion

    protected float coolDown;
    protected float lastAbilityUse;
    protected int whichWeapon;
    protected float AbilityAnimationTime = 2f;

    bool lastAbilityUsed;
    private void Awake()
    {
        lastAbilityUse = Time.time;

    }

    protected virtual void Start()
    {
        cooldown?.Invoke(coolDown);
    }
    public void setNewAbility(int whichWeapon)
    {
        this.whichWeapon = whichWeapon;
    }

    //Checks for the right key, cooldown to decide for a Invoke of a ability
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse1) && GameManager.instance.getShootLock() == true)
        {
            if (Time.time - lastAbilityUse > coolDown)
            {
                OnAbilityUse();
                lastAbilityUse = Time.time;
            }
        }
    }

    //Can lend on abilities which only has a cooldown and animationtime
    protected virtual void OnAbilityUse()
    {
        cooldown?.Invoke(coolDown);
        usedWeaponAbility?.Invoke(AbilityAnimationTime, whichWeapon);
    }
}
