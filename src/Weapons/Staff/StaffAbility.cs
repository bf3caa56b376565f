using Unity.VisualScripting;
using UnityEngine;

// Spawns a Comet and a targetCircle wherer the commet shoudl fall
// Causes a hit on all touches
public class StaffAbility : WeaponAbility
{

    [SerializeField] private Transform Comet;
    [SerializeField] private Transform HitBoxCirle;

    protected override void Start()
    {
        AbilityAnimationTime = 0f;
        coolDown = 5f;
        // This flag is true only while this ability exists; OnDestroy sets it back.
        GameManager.instance.Player.GetComponent<PlayerStats>().apIncreaseForStaffPassiv = true;
        base.Start();
    }

    // Spawns a Comet and a targetCircle wherer the commet shoudl fall
    protected override void OnAbilityUse()
    {
        base.OnAbilityUse();
        Transform AbilityContainer = WeaponsAbilityManager.Instance.WeaponsAbilityStaticContainer;
        // The Comet component is added at runtime, so the prefab does not need to carry it.
        Comet comet = Instantiate(Comet, AbilityContainer).AddComponent<Comet>();

        Transform circle = Instantiate(HitBoxCirle, AbilityContainer);
        Vector3 _targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Only the circle is flattened to z 0; the comet gets _targetPos with the z that
        // ScreenToWorldPoint returned.
        circle.position = new Vector3(_targetPos.x, _targetPos.y, 0);

        comet.SetComet(_targetPos, circle);
    }

    private void OnDestroy()
    {
        GameManager.instance.Player.GetComponent<PlayerStats>().apIncreaseForStaffPassiv = false;
    }
}
