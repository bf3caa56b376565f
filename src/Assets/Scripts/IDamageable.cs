using UnityEngine;

//Everything that can be hit: the player (PlayerStats) and each enemy's hitbox
public interface IDamageable
{
    //caller is the one who dealt the damage (thorn reflects to it, enemies give life steal when it is the player)
    void takeDamage(float dmg, int whichWeapon, IDamageable caller = null);
    void takeKnockBack(Vector3 positionOfKnocker, int strength);
    bool isPlayer();
    //Item1: can the hook pull it, Item2: the transform to pull
    System.Tuple<bool, Transform> canBePulledByPlayer();
}
