// The attack of the equipped weapon (Whip, Tool), held by WeaponParent
public interface IWeapon
{
    void ChangeLastAttack(float LastAttack);
    float GetLastAttack();
    void DestroyThisComponent();
}
