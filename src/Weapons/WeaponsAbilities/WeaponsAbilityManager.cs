using System.Collections.Generic;
using UnityEngine;

// Contains all Abilites and has a static instance
public class WeaponsAbilityManager : MonoBehaviour
{
    public static WeaponsAbilityManager Instance { get; private set; }
    [SerializeField] List<Transform> WeaponAbilitiesPf = new List<Transform>();
    [SerializeField] public Transform WeaponsAbilityStaticContainer;
    private Transform activeAbility;

    private void Awake()
    {
        Instance = this;
    }

    //Deloads cur active Ability and activates a new one
    public void ChangeWeaponAbility(int whichWeapon)
    {
        // if whichWeapon is out of range
        // only destroys active Ability
        if (whichWeapon < 0 || whichWeapon >= 9)
        {
            if (activeAbility != null)
            {
                Destroy(activeAbility.gameObject);
            }

            return;
        }

        // Destroys old Ability
        if (activeAbility != null)
        {
            Destroy(activeAbility.gameObject);
        }

        // Creates a new One
        Transform newAbility = Instantiate(WeaponAbilitiesPf[whichWeapon], transform);
        newAbility.GetComponent<WeaponAbility>().setNewAbility(whichWeapon);
        activeAbility = newAbility;
    }
}
