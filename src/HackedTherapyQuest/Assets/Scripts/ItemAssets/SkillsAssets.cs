/*
 * A scene object that holds skill icons and prefabs, assigned in the inspector. Other scripts read
 * them through the static Instance, which Awake sets. If more than one exists, the last Awake
 * wins.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillsAssets : MonoBehaviour
{
    [SerializeField]
    public Transform SkillsProjectiles;
    public static SkillsAssets Instance { get; private set; }

    /// <summary>
    /// Each class's icon list starts empty rather than null.
    /// </summary>
    public List<Sprite> abilitiesIconsThornos = new List<Sprite>();
    public List<Sprite> abilitiesIconsTank = new List<Sprite>();
    public List<Sprite> abilitiesIconsRogue = new List<Sprite>();
    public List<Sprite> abilitiesIconsPaladin = new List<Sprite>();

    public Sprite HolyStone;
    public Sprite ShieldHolyStone;
    public Sprite KnockBackHolyStone;
    public Transform HolyStoneProjectilePF;
    public Transform HolyStoneShieldPf;
    public Transform HolyStonePf;

    [SerializeField]
    public Transform FrontalParentThorn;

    [SerializeField]
    public Transform JumpHitBoxThorn;


    public Transform shuriken;
    public Transform shurikenCircling;
    public Transform smokeCloud;

    private void Awake()
    {
        Instance = this;
    }
}
