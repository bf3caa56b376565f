using UnityEngine;

// On the GameManager object.
// Time between two attacks of a weapon (ids as in Weapon: 0 hand, 1 staff, 2 sword, 3 bow, 4 spear, 5 nunchucks, 6 whip, 7 dagger, 8 scythe)
public class AttackSpeedCalculator : MonoBehaviour
{
    public static AttackSpeedCalculator instance { get; private set; }

    [SerializeField] private float[] weaponsAttackSpeed = { 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f }; //seconds

    private void Awake()
    {
        instance = this;
    }

    //+100% attack speed mod attacks twice as often
    public float GetAttackSpeed(int weapon)
    {
        // A mod of 0.5 turns 0.4 s into 0.4 / 1.5 ≈ 0.27 s; a weapon id outside the array throws.
        return weaponsAttackSpeed[weapon] / (1f + GameManager.instance.playerStats.getAttackSpeedMod());
    }
}
