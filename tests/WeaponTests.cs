using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    // An earlier session's save (as SaveLoadManager writes it): these weapons (LootManager's ids) in the first slots.
    void StartWith(int dmg, int abilityPower, params int[] weapons)
    {
        // Both lists are filled with nulls so there are 30 inventory slots and 3 equipment slots,
        // and the weapons are written into the first few.
        var data = new DataToLoadSave { PlayerLvL = 1, PlayerDmg = dmg, PlayerMaxHealth = 100, PlayerAbilityPower = abilityPower };
        data.InventorySlots.AddRange(new Item[30]);
        for (int i = 0; i < weapons.Length; i++) data.InventorySlots[i] = new Weapon(1, 10, weapons[i], -1);
        data.Equipment.AddRange(new Item[3]);
        WriteSave(data);
        UnityEngine.Random.InitState(7); // the dungeon's first level: a Shadow (35 health) and a Skeleton (40)
        StartGame();
    }

    static void TapKey(KeyCode key) { Engine.Tap(key); Engine.Step(); Engine.Step(); }

    // Tab, the inventory slot dragged onto the weapon slot, Tab
    static void Equip(int slot)
    {
        TapKey(KeyCode.Tab);
        Engine.Drop(Find("InventorySlot" + slot), Find("WeaponSlot"));
        TapKey(KeyCode.Tab);
    }

    /// <summary>
    /// SingleOrDefault gives null when nothing is held and throws if the parent ever has two
    /// children.
    /// </summary>
    static Transform Held => Find("WeaponParent").transform.Cast<Transform>().SingleOrDefault();
    static WeaponAbility Ability => Find("WeaponsAbilityManager").GetComponentsInChildren<WeaponAbility>().SingleOrDefault();
    static int Count(string name) => Engine.Objects().Count(g => g.name == name);
    /// <summary>
    /// Only the "Attack" triggers in the animator's trigger log are counted.
    /// </summary>
    static int Attacks(Transform whip) => whip.GetComponent<Animator>().triggerLog.Count(t => t == "Attack");

    // Through the town's portal: the first level's enemies, still until the player comes within 1.5
    static T Enemy<T>() where T : Enemy
    {
        // The portal is used only when no enemy exists yet, so a second call finds the enemies
        // already spawned.
        if (Object.FindObjectOfType<Enemy>() == null)
        {
            Player.position = Find("DungeonPortal").transform.position;
            Engine.Step();
        }
        return Object.FindObjectOfType<T>();
    }

    // A held whip's attacks over two seconds: the attack speed apart (to a frame); 0: none
    static void AttacksEvery(Whip whip, float seconds)
    {
        var times = new List<float> { whip.lastAttack };
        // At 100 frames the two seconds make 0.02 s a frame.
        for (int i = 0; i < 100; i++, Engine.Step()) if (whip.lastAttack != times.Last()) times.Add(whip.lastAttack);
        // At 0.4 s two seconds give about 5 attacks, so at least 3 new times beyond the one taken
        // at the start are required.
        Assert.True(seconds == 0 ? times.Count == 1 : times.Count >= 4);
        // Gaps are measured only between attacks made while held, so the time taken at the start
        // is left out; 0.03 allows about one frame late.
        Assert.All(times.Skip(1).Zip(times.Skip(2), (a, b) => b - a), d => Assert.InRange(d, seconds, seconds + 0.03f));
    }

    // Whip hits until the enemy is dead
    static void Kill(Enemy enemy)
    {
        for (int i = 0; i < 20 && enemy != null; i++)
        {
            Beside(enemy, new Vector3(-0.1f, 0));
            Engine.Tap(KeyCode.Mouse0);
            // The 0.45 s between taps is longer than the whip's 0.4 s attack speed, so every tap
            // can attack.
            Engine.Run(0.45f);
        }
        Assert.True(enemy == null);
    }

    /// <summary>
    /// The health bar's x scale is the share of health left, 1 at full.
    /// </summary>
    static float Health(Enemy enemy) => enemy.transform.GetChild(0).GetChild(0).localScale.x;
    static IDebuffable Debuffs(Enemy enemy) => enemy.GetComponentInChildren<IDebuffable>();

    // The player beside the enemy, the mouse on it
    static void Beside(Enemy enemy, Vector3 offset)
    {
        Player.position = enemy.transform.position + offset;
        Engine.SetMouse(enemy.transform.position);
        Engine.Step();
    }

    [Fact]
    public void EquippingHandsTheAttackToThePlayerAndTheAbilityToTheHand()
    {
        // Ids 6, 9 and 8 put the whip, the pickaxe and the scythe into slots 0 to 2.
        StartWith(10, 0, 6, 9, 8);
        Equip(0);
        var whip = Held;
        Assert.NotNull(whip.GetComponent<Whip>());
        Assert.IsType<WhipAbility>(Ability);
        var hand = Find("AbilityInHand");
        Assert.Equal("WhipWeaponSprite", hand.GetComponent<Image>().sprite.name);
        var cooldown = Find("AbilityCooldown").GetComponent<Image>();
        Assert.InRange(cooldown.fillAmount, 0.95f, 1f); // equipped: the ability's 5 s cooldown runs
        Engine.Run(2.5f);
        // 2.5 s into the 5 s cooldown leaves about half.
        Assert.InRange(cooldown.fillAmount, 0.45f, 0.55f);
        Engine.PointerEnter(hand);
        Assert.Equal("Whip", Text("ToolTipTitle"));
        Assert.Contains("fire line", Text("ToolTipLines"));
        Assert.Contains("Double dmg", Text("ToolTipBody"));
        Engine.PointerExit(hand);
        Engine.Step();
        Assert.False(Shown("ToolTipTitle"));

        // an attack, then the pickaxe: a Tool taking the last attack time over, no ability, an empty hand
        Engine.Press(KeyCode.Mouse0);
        Engine.Step();
        Engine.Release(KeyCode.Mouse0);
        float attacked = whip.GetComponent<Whip>().lastAttack;
        Assert.True(attacked > 2);
        Equip(1);
        // The tool takes over the time of the whip's last attack, so switching weapons does not
        // reset the attack timer.
        Assert.Equal(attacked, Held.GetComponent<Tool>().lastAttack);
        Assert.Null(Ability);
        Assert.False(hand.GetComponent<Image>().enabled);

        // the scythe: held with no attack of its own, its ability; taken off: nothing
        Equip(2);
        Assert.Equal("ScytheWeapon(Clone)", Held.name);
        Assert.Null(Held.GetComponent<IWeapon>());
        Assert.IsType<ScytheAbility>(Ability);
        TapKey(KeyCode.Tab);
        Engine.Drop(Find("WeaponSlot"), Find("InventorySlot5"));
        Engine.Step();
        Assert.Null(Held);
        Assert.Null(Ability);
    }

    [Fact]
    public void WhipHitsWhatIsInReachAtItsAttackSpeed()
    {
        StartWith(10, 0, 6);
        Equip(0);
        var whip = Held;
        var attack = whip.GetComponent<Whip>();
        var arc = whip.GetChild(0).gameObject;
        Engine.Press(KeyCode.LeftShift);
        Engine.Step();
        Assert.True(arc.activeSelf);
        Engine.Release(KeyCode.LeftShift);
        Engine.Step();
        Assert.False(arc.activeSelf);

        // held: an attack each 0.4 s, each 0.2 s with +100% attack speed; none in the inventory or in options mode
        Engine.Press(KeyCode.Mouse0);
        AttacksEvery(attack, 0.4f);
        Stats.ChangeAttackSpeedMod(100);
        AttacksEvery(attack, 0.2f);
        foreach (var key in new[] { KeyCode.Tab, KeyCode.Escape })
        {
            TapKey(key);
            AttacksEvery(attack, 0);
            TapKey(key);
        }
        Engine.Release(KeyCode.Mouse0);

        // a hit: the player's damage and a knock-back; a flame debuff doubles it, a double shot attacks again
        var skeleton = Enemy<SkeletonEnemy>();
        Beside(skeleton, new Vector3(-0.1f, 0));
        Engine.Tap(KeyCode.Mouse0);
        Engine.Run(0.04f);
        // 10 damage of the skeleton's 40 health leaves 0.75.
        Assert.Equal(1 - 10 / 40f, Health(skeleton), 3);
        // The player stood 0.1 away, and the knock-back pushes the skeleton to about 0.2.
        Assert.InRange(skeleton.transform.position.x - Player.position.x, 0.19f, 0.21f);
        // More than the attack speed passes, so the next tap attacks.
        Engine.Run(0.5f);
        Debuffs(skeleton).SetDebuff(DebuffsManager.GlobalDebuffTimer, 0, 0);
        Stats.ChangeDoubleShot(100);
        int before = Attacks(whip);
        Beside(skeleton, new Vector3(-0.1f, 0));
        Engine.Tap(KeyCode.Mouse0);
        Engine.Run(0.04f);
        // The flame doubles the 10 to 20, so 30 of 40 have been taken and 0.25 is left.
        Assert.Equal(1 - 30 / 40f, Health(skeleton), 3);
        Assert.Equal(before + 2, Attacks(whip));
        Engine.Step();
        Assert.True(skeleton == null); // the double shot hits too: 20 more of the 10 left
        Assert.Empty(Problems);
    }

    [Fact]
    public void AbilitiesFireOnMouse1OncePerCooldown()
    {
        // Ids 1, 2 and 6 put the staff, the sword and the whip into slots 0 to 2, with ability
        // power 10.
        StartWith(1, 10, 1, 2, 6);
        float speed = Stats.getMovementSpeed();

        // staff: ability power +20% while held; a comet falls on the mouse for 50 + ability power
        Equip(0);
        // Ability power 10 with +20% gives 12.
        Assert.Equal(12, Stats.GetAbilityPower());
        var shadow = Enemy<ShadowEnemy>();
        // The ability's cooldown starts when it is equipped, so 5 s pass before the first use.
        Engine.Run(5);
        Engine.SetMouse(shadow.transform.position);
        TapKey(KeyCode.Mouse1);
        // The second press falls within the cooldown and makes no second comet.
        TapKey(KeyCode.Mouse1);
        Assert.Equal(1, Count("Comet(Clone)"));
        Assert.Equal(shadow.transform.position, Find("CometCircle(Clone)").transform.position);
        Engine.Run(2);
        Assert.True(shadow == null);
        // 50 + 12 gives 62 damage, more than the shadow's 35.
        Assert.Contains(Engine.Objects(), g => g.name == "Feedback(Clone)" && g.GetComponent<TextMeshProUGUI>().text == "-62 Health");
        Assert.Equal(0, Count("CometCircle(Clone)"));

        // sword: +0.1 movement speed while held (out and back in around a save); the whirl hits around every 0.4 s
        Equip(1);
        // Taking off the staff takes its 20% away again.
        Assert.Equal(10, Stats.GetAbilityPower());
        Assert.Equal(speed + 0.1f, Stats.getMovementSpeed(), 3);
        SaveLoadManager.Instance.SaveGame();
        Assert.Equal(speed + 0.1f, Stats.getMovementSpeed(), 3);
        var skeleton = Enemy<SkeletonEnemy>();
        Engine.Run(5);
        Beside(skeleton, new Vector3(-0.2f, 0));
        Engine.Tap(KeyCode.Mouse1);
        for (int i = 0; i < 150; i++) Beside(skeleton, new Vector3(-0.2f, 0));
        // 150 frames are about 3 s, which gives 7 whirl hits of 1 damage at about 0.4 s each.
        Assert.Equal(1 - 7 / 40f, Health(skeleton), 3);
        Assert.Equal(0, Count("Whirl(Clone)"));

        // whip: the fire trail runs toward the mouse, puts the flame on what it meets and rings where it meets a wall
        Equip(2);
        // Swapping the sword for the whip takes its 0.1 away.
        Assert.Equal(speed, Stats.getMovementSpeed(), 3);
        Engine.Run(5);
        Beside(skeleton, new Vector3(0, -1));
        TapKey(KeyCode.Mouse1);
        Engine.Run(0.2f);
        Assert.True(Debuffs(skeleton).HasFlameDebuff());
        Engine.Run(5);
        Player.position = new Vector3(59, -2);
        Engine.SetMouse(new Vector3(70, -2));
        TapKey(KeyCode.Mouse1);
        Engine.Run(1);
        var trails = Engine.Objects().Where(g => g.name == "WhipFireTrail(Clone)" && g.transform.position.y < -1.5f);
        Assert.Equal(new[] { 60, 61, 61.9f, 61.9f, 61.9f }, trails.Select(g => Mathf.Round(g.transform.position.x * 10) / 10).OrderBy(x => x));
        Assert.Empty(Problems);
    }

    [Fact]
    public void SpearRunCatchesEnemiesAndTheDeathRaisesACompanion()
    {
        StartWith(10, 0, 4, 6, 8);
        Equip(0);
        var skeleton = Enemy<SkeletonEnemy>();
        Engine.Run(5);

        // the run toward the mouse (and the nearer wall): the skeleton in front is caught, stunned and pulled along; at the
        // wall it is hit and the spear spins, hitting it again
        float side = Mathf.Sign(skeleton.transform.position.x - 60);
        Beside(skeleton, new Vector3(-0.2f * side, 0));
        Engine.SetMouse(new Vector3(60 + 10 * side, skeleton.transform.position.y));
        float from = Player.position.x;
        TapKey(KeyCode.Mouse1);
        Engine.Run(0.3f);
        // 0.3 s at 2 a second gives 0.6.
        Assert.InRange((Player.position.x - from) * side, 0.6f, 0.7f); // 2 a second, whatever the mouse's depth
        Assert.InRange((skeleton.transform.position.x - Player.position.x) * side, 0.3f, 0.4f);
        Assert.True(skeleton.agent.isStopped);
        Assert.False(Held.gameObject.activeSelf);
        Assert.Equal(1f, Health(skeleton));
        // The catcher lasts at most 40 frames.
        for (int i = 0; i < 40 && Count("EnemiesCatcher(Clone)") > 0; i++) Engine.Step();
        Engine.Step();
        Assert.Equal(1, Count("SpearAllAround(Clone)"));
        Assert.InRange(Mathf.Abs(Player.position.x - 60), 1.6f, 1.8f);
        // The hit at the wall and the spin hit together take 20 of 40 health.
        Assert.Equal(1 - 20 / 40f, Health(skeleton), 3);
        Assert.False(skeleton.agent.isStopped);
        Engine.Run(1);
        Assert.Equal(0, Count("SpearAllAround(Clone)"));
        Assert.True(Held.gameObject.activeSelf);

        // the scythe's Mouse1 puts "the death" on the enemies in reach; one dying with it leaves a companion fighting for the
        // player, one without, none
        Equip(2);
        Engine.Run(5); // a new ability waits its cooldown
        Beside(skeleton, new Vector3(-0.5f, 0));
        TapKey(KeyCode.Mouse1);
        // Slot 1 holds the whip, which does the killing.
        Equip(1);
        Kill(skeleton);
        var spawner = Find("SkeletonSpawner").transform;
        var companion = spawner.GetChild(0);
        Assert.Equal("CompanionSkeleton(Clone)", companion.name);
        var shadow = Enemy<ShadowEnemy>();
        Player.position = shadow.transform.position + new Vector3(0, -0.5f);
        Engine.Run(4);
        // The companion does half of 10, so in 4 s the shadow loses 5 or 10 of its 35.
        Assert.InRange(Health(shadow), 1 - 10 / 35f - 1e-4f, 1 - 5 / 35f + 1e-4f); // half the player's damage a blow
        Kill(shadow);
        // The shadow died without the death, so it raises no second companion.
        Assert.Equal(1, spawner.childCount);
        Engine.Run(6);
        Assert.Equal("NecroSkeletonDead", companion.GetComponent<SpriteRenderer>().sprite.name);
        Engine.Run(2);
        Assert.Equal(0, spawner.childCount);
        Assert.Empty(Problems);
    }

    [Fact]
    public void SpearRunPullsEveryCaughtEnemyWhenOneDies()
    {
        StartWith(10, 0, 4);
        Equip(0);
        var skeleton = Enemy<SkeletonEnemy>();
        var shadow = Enemy<ShadowEnemy>();
        Engine.Run(5);
        // Player, skeleton and shadow stand 0.3 apart along the run toward the mouse at x = 70.
        Player.position = new Vector3(58.2f, 0);
        skeleton.agent.Warp(new Vector3(58.5f, 0));
        shadow.agent.Warp(new Vector3(58.8f, 0));
        Engine.SetMouse(new Vector3(70, 0));
        TapKey(KeyCode.Mouse1);
        Engine.Run(0.3f);
        Assert.True(skeleton.agent.isStopped && shadow.agent.isStopped); // both caught
        // 100 damage is more than the skeleton's 40 health.
        skeleton.GetComponentInChildren<IDamageable>().takeDamage(100, 6, null); // the first one dies on the way
        Engine.Run(0.3f);
        Assert.True(skeleton == null);
        Assert.InRange(shadow.transform.position.x - Player.position.x, 0.2f, 0.4f); // the other still pulled along
        Assert.Empty(Problems);
    }
}
