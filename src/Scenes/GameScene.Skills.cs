using UnityEngine;
using static SceneBuilder;

// Skills part: the skill-tree NPC (SkillsManager: the class's fifteen skills and its class manager go on this object at
// Start), the skill tree UI, the ability slots 0-3 (Q, Space, X, R) and the skill prefabs of the four classes.
// Coordinates: SkillTreeNpc at (2.4, 2): walk into it (or `goto SkillTreeNpc`), the prompt SkillTreePrompt shows, E opens
// the tree, Escape closes it. Names the host addresses: SkillButton0..SkillButton14 (a click upgrades; hover: tooltip),
// SkillButton<i>Text ("0/10"), SkillTreeCloseButton, SkillTreeInfoButton, AvailableSkills/SingleSkillSetUi(Clone) (an
// unlocked ability: a click picks it, hover: tooltip), SetAbilityPanel with SetAbilityQ, SetAbilitySpace, SetAbilityX,
// SetAbilityR, RemoveAbilityButton, CloseSetAbilityButton; AbilitySlot0..3 (icon AbilitySlot<i>Icon, cooldown
// AbilitySlot<i>Cooldown; hover: tooltip). Spawned: *shuriken, *spinningShuriken, *SmokeCloud, *RainAbility, *HolyStone,
// HolyProjectile(Clone), ThornFrontal(Clone), ThornJumpHitBox(Clone), TankShield(Clone), Trap(Clone), AoeHook(Clone).
public static partial class GameScene
{
    static void BuildSkills()
    {
        // The skill prefabs (SkillsAssets and SkillsManager); spawned skills go under SkillsProjectiles
        var projectiles = Obj("SkillsProjectiles", Vector3.zero).transform;
        var assets = Add<SkillsAssets>(Obj("SkillsAssets"), "SkillsProjectiles", projectiles,
            "HolyStone", Art("HolyStone"), "ShieldHolyStone", Art("ShieldHolyStone"), "KnockBackHolyStone", Art("KnockBackHolyStone"),
            "HolyStoneProjectilePF", SkillPf("HolyProjectile", 0.05f), "HolyStoneShieldPf", SkillPf("HolyStoneShield"),
            "shuriken", SkillPf("Shuriken", 0.05f), "shurikenCircling", SkillPf("SpinningShuriken"),
            "JumpHitBoxThorn", SkillPf("ThornJumpHitBox", 0.4f));
        assets.abilitiesIconsRogue.AddRange(Icons("Dash", "OneShuriken", "ShootAllShurikens", "SmokeCloud", "ShurikenRain", "ShurikenStorm"));
        assets.abilitiesIconsTank.AddRange(Icons("ShieldUp", "TurtleIn", "NotToday", "SneakyTank", "Invincibility", "AoeHook"));
        assets.abilitiesIconsPaladin.AddRange(Icons("HolyShield", "KnockBackHolyStone", "PulsatingHolyStone", "TeleportToHolyStone",
            "ShootingHolyStone", "ActivateAllHolyStones"));
        assets.abilitiesIconsThornos.AddRange(Icons("ThornStack", "MovementSpeedThornStacks", "ThornFrontal", "TrippleThornStacks",
            "ThornJump", "ThornUltimateForm"));
        // HolyStone: its sprite changes with the stone's type, the animator pulses
        var stone = SkillObj("HolyStone", 0.3f);
        stone.AddComponent<Animator>();
        stone.AddComponent<HolyStone>();
        // child 0 carries the Frontal / SmokeCloud added at run time; the frontal's hitbox lies in front (+x, turned to the mouse)
        var frontal = Obj("ThornFrontal");
        var frontalHitBox = SkillObj("ThornFrontalHitBox", 0.4f).transform;
        frontalHitBox.SetParent(frontal.transform, false);
        frontalHitBox.localPosition = new Vector3(0.4f, 0, 0);
        var smoke = Obj("SmokeCloud");
        SkillObj("SmokeCloudArea", 0.3f).transform.SetParent(smoke.transform, false);
        Set(assets, "HolyStonePf", Engine.MakePrefab(stone).transform, "FrontalParentThorn", Engine.MakePrefab(frontal).transform,
            "smokeCloud", Engine.MakePrefab(smoke).transform);

        // The ability slots 0-3 (Q, Space, X, R): background Image (cooldown fill), child 0 the icon, child 1 the cooldown text.
        // Made before SkillTreeNpc: their Awake runs before SkillsManager's, which hides them until an ability is set.
        var slotsUi = Obj("AbilitySlots", Canvas).transform;
        var slots = new UiAbility[4];
        for (int i = 0; i < 4; i++)
        {
            var slot = Image("AbilitySlot" + i, slotsUi, Art("AbilitySlot"));
            Image("AbilitySlot" + i + "Icon", slot.transform);
            Text("AbilitySlot" + i + "Cooldown", slot.transform);
            slots[i] = slot.gameObject.AddComponent<UiAbility>();
        }

        // The skill tree UI (opened with E at the NPC): fifteen upgrade buttons (child 0: the "n/max" text), the list of
        // unlocked abilities (SingleSkillSetUi prefabs made by SkillsManager.SetInteractableSkill)
        var ui = Obj("SkillTreeUi", Canvas, false).transform;
        var buttons = Obj("SkillButtons", ui).transform;
        for (int i = 0; i < 15; i++) Text("SkillButton" + i + "Text", Button("SkillButton" + i, buttons, null).transform, "0/10");
        var available = Obj("AvailableSkills", ui).transform;
        var prompt = Text("SkillTreePrompt", Canvas, "Press E to open the skill tree", false);

        var single = Button("SingleSkillSetUi", null, null);
        Image("SingleSkillFrame", single.transform, Art("SingleSkillFrame"));
        Image("SingleSkillIcon", single.transform);
        single.onClick.AddListener(single.gameObject.AddComponent<SingleSkillUi>().PushedButtonOnThis);

        // Picking the button of an unlocked ability (SkillsSetManager: always active, its panel opens on a pick)
        var setGo = Obj("SkillsSetManager", Canvas);
        var panel = Obj("SetAbilityPanel", setGo.transform, false).transform;
        var set = setGo.AddComponent<SkillsSetManager>();
        string[] keys = { "Q", "Space", "X", "R" };
        for (int i = 0; i < 4; i++)
        {
            int which = i;
            Text("SetAbility" + keys[i] + "Text", Button("SetAbility" + keys[i], panel, () => set.SetSkill(which)).transform, keys[i]);
        }
        var remove = Button("RemoveAbilityButton", panel, set.RemoveSkill);
        Text("RemoveAbilityText", remove.transform, "Remove");
        Text("CloseSetAbilityText", Button("CloseSetAbilityButton", panel, set.close).transform, "Close");
        Text("SkillTreeInfoText", Button("SkillTreeInfoButton", ui, set.info).transform, "?");
        Set(set, "changeToUi", panel, "RemoveButton", remove.transform, "Skills", slots);

        // The NPC: its trigger lets the player open the tree; SkillsManager builds the class's skills on this object
        var npc = Obj("SkillTreeNpc", new Vector3(2.4f, 2f));
        npc.AddComponent<SpriteRenderer>().sprite = Art("SkillTreeNpc");
        var area = npc.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(0.4f, 0.4f);
        var manager = Add<SkillsManager>(npc, "ArrowRainPf", SkillPf("ArrowRain", 0.5f), "ShieldPf", SkillPf("TankShield"),
            "SkillsProjectilePf", projectiles, "TrapPf", SkillPf("Trap", 0.1f), "AoeHook", SkillPf("AoeHook", 2f),
            "PressXtoOpen", prompt.transform, "UI", ui, "UpgradeButtonUi", buttons, "SingleSkillSetUiPF", Engine.MakePrefab(single.gameObject).transform,
            "AbilitiesUi", slotsUi, "AvailableSkill", available);
        Text("SkillTreeCloseText", Button("SkillTreeCloseButton", ui, () => manager.ChangeSkills(false)).transform, "Close");
    }

    static Sprite[] Icons(params string[] names) => System.Array.ConvertAll(names, n => Art(n + "Icon"));

    // A skill object: a placeholder sprite, a trigger of that radius (0: none) with a kinematic body (the enemies have none).
    static GameObject SkillObj(string name, float radius = 0)
    {
        var go = Obj(name);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        if (radius > 0)
        {
            var circle = go.AddComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = radius;
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }
        return go;
    }

    static Transform SkillPf(string name, float radius = 0) => Engine.MakePrefab(SkillObj(name, radius)).transform;
}
