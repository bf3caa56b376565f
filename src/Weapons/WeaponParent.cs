/*
 * Keeps the player's equipped weapon as a child of this object and turns this object each frame to
 * face the mouse. ChangeWeapon destroys the old weapon and spawns the new one from
 * WeaponEquipAssets. The old weapon's last-attack time is passed to the new one through IWeapon,
 * so the attack timing carries across a swap. While a weapon ability plays, the weapon object is
 * hidden for the ability's animation time. The event subscription made in Awake is removed in
 * OnDestroy.
 */
using System.Collections;
using UnityEngine;

// On the player's weapon child (with an AudioSource): holds the equipped weapon and turns it toward the mouse.
public class WeaponParent : MonoBehaviour
{
    private AudioSource aSource;
    private Transform weaponObject;
    private IWeapon weapon;
    private float lastAttack;

    private void Awake()
    {
        aSource = GetComponent<AudioSource>();
        WeaponAbility.usedWeaponAbility += HideWhileAbility;
    }

    private void OnDestroy()
    {
        WeaponAbility.usedWeaponAbility -= HideWhileAbility;
    }

    private void Update()
    {
        // ScreenToWorldPoint gives a Vector3, and the subtraction is narrowed to a Vector2, which
        // drops z.
        Vector2 dir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        // Atan2(y, x) measures the angle from +x. With the mouse straight above, dir is (0, 1),
        // which gives 90°, so the weapon's +x side points up.
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
    }

    public void PlayOneShot(AudioClip clip)
    {
        aSource.PlayOneShot(clip);
    }

    // whichWeapon: 0..8 the weapons (WeaponEquipAssets order, Whip = 6), 9..11 pickaxe, axe, hoe; anything else unequips
    public void ChangeWeapon(int whichWeapon)
    {
        if (weapon != null)
        {
            // This is saved before the destroy. When nothing is equipped, the value stored from an
            // earlier weapon is kept and handed on.
            lastAttack = weapon.GetLastAttack();
            weapon.DestroyThisComponent();
        }
        // The IWeapon component and the spawned object are removed separately.
        if (weaponObject != null) Destroy(weaponObject.gameObject);
        weaponObject = null;
        weapon = null;

        Transform weaponPf = GetWeaponPf(whichWeapon);
        // Any index outside 0..11 gets null from GetWeaponPf, so the player is left unarmed with
        // both fields null.
        if (weaponPf == null) return;

        weaponObject = Instantiate(weaponPf, transform);
        weapon = weaponObject.GetComponent<IWeapon>();
        // A prefab without an IWeapon leaves weapon null. The next swap then cannot save a
        // last-attack time from it.
        if (weapon != null) weapon.ChangeLastAttack(lastAttack);
    }

    // The weapon is out of the hand (no attacks) while its ability plays, e.g. the sword spinning in the whirl
    private void HideWhileAbility(float animationTime, int whichWeapon)
    {
        // whichWeapon is not used here. Abilities with a zero animation time, such as the
        // scythe's, do not hide the weapon.
        if (animationTime > 0 && weaponObject != null) StartCoroutine(Hide(weaponObject, animationTime));
    }

    private IEnumerator Hide(Transform hidden, float animationTime)
    {
        hidden.gameObject.SetActive(false);
        yield return new WaitForSeconds(animationTime);
        // The coroutine holds the object it hid. If that object was destroyed by a swap, Unity's
        // null check skips reactivating it, and a newly equipped weapon is never hidden.
        if (hidden != null) hidden.gameObject.SetActive(true);
    }

    private Transform GetWeaponPf(int whichWeapon)
    {
        WeaponEquipAssets assets = WeaponEquipAssets.Instance;
        switch (whichWeapon)
        {
            case 0: return assets.HandWeaponPf;
            case 1: return assets.StaffWeaponPf;
            case 2: return assets.SwordWeaponPf;
            case 3: return assets.BowWeaponPf;
            case 4: return assets.SpearWeaponPf;
            case 5: return assets.NunChucksWeaponPf;
            case 6: return assets.WhipWeaponPf;
            case 7: return assets.DaggerWeaponPf;
            case 8: return assets.ScytheWeaponPf;
            case 9: return assets.PickAxeToolPf;
            case 10: return assets.AxeToolPf;
            case 11: return assets.HoeToolPf;
            default: return null;
        }
    }
}
