using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dungeon: enemies and bosses, damage both ways, debuffs, levels and portals, bestiary, labels, targets, options.
public class DungeonTests : GameTest
{
    static Transform P => GameManager.instance.Player;
    /// <summary>
    /// The number before the slash of "current/max".
    /// </summary>
    static int Health => int.Parse(Text("HealthText").Split('/')[0]);
    static int Lvl => EnemyManager.Instance.getDungeonLvL();
    static Transform[] Targets => TargetManager.instance.GetCurrentTargets().ToArray();
    static Enemy[] Enemies => EnemyManager.Instance.GetComponentsInChildren<Enemy>();
    static GameObject[] Named(string name) => Engine.Objects().Where(g => g.name == name && g.activeInHierarchy).ToArray();
    static bool Said(string text) => Named("Feedback(Clone)").Any(g => g.GetComponent<TextMeshProUGUI>().text == text);
    /// <summary>
    /// Spawned portals are named "AfterPortal&lt;kind&gt;(Clone)".
    /// </summary>
    static Transform[] Portals => Engine.Objects().Where(g => g.name.StartsWith("AfterPortal") && g.name.EndsWith("(Clone)")).Select(g => g.transform).ToArray();
    static EnemyHealthBar Bar(Component e) => e.GetComponentInChildren<EnemyHealthBar>();
    /// <summary>
    /// The health bar's fill: 1 is full health, 0.75 is 30 of 40.
    /// </summary>
    static float BarScale(Component e) => e.transform.GetChild(0).GetChild(0).localScale.x;
    static string Sprite(Component e) => e.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name;
    static void Hit(Component e, float dmg) => Bar(e).takeDamage(dmg, 6, GameManager.instance.playerStats);
    static void Aim(Component e, float seconds) // the mouse kept on the enemy while it lives
    {
        // Counts 0.02 s a step. It stops early once the enemy is destroyed, since it then compares
        // equal to null.
        for (float t = 0; t < seconds && e != null; t += 0.02f) { Engine.SetMouse(e.transform.position); Engine.Step(); }
    }

    // Into the dungeon through the town's portal, the dice seeded: the level's enemies.
    Enemy[] Enter(int seed)
    {
        StartGame();
        // Seeded after StartGame and before the portal so the spawn repeats.
        Random.InitState(seed);
        P.position = Find("DungeonPortal").transform.position;
        Engine.Step();
        return Enemies;
    }

    // Each level cleared, then its first portal taken, the next level's dice seeded.
    static void ToLevel(int lvl, int seed)
    {
        while (Lvl < lvl)
        {
            // Clears the level, and the step that follows opens its portals.
            foreach (var e in Enemies) Hit(e, 9999);
            Engine.Step();
            // Reseeded before each portal, so every level spawns the same way.
            Random.InitState(seed);
            P.position = Portals[0].position;
            Engine.Step();
        }
    }

    [Fact]
    public void TownPortalSpawnsTheLevelsEnemies()
    {
        var enemies = Enter(3);
        // Integer division: 2 + 1 / 2 = 2.
        Assert.Equal((new Vector3(60, -2), 1, 2), (P.position, Lvl, enemies.Length)); // 2 + level / 2
        Assert.All(enemies, e => Assert.True(e is SkeletonEnemy && Vector2.Distance(e.transform.position, new Vector2(60, 0.5f)) <= 1));
        Assert.Empty(Problems);
    }

    [Fact]
    public void SkeletonSwingsOnceDodgesAndBossNeedsCopiesSlain()
    {
        var skeleton = Enter(3)[0];
        P.position = new Vector3(60, -1.2f); // only the first one sees him
        Engine.Run(1.5f);
        Assert.Single(Named("SkeletonAttack(Clone)"));
        Vector2 atPlayer = skeleton.transform.position;
        Engine.Run(1.5f);
        Assert.Equal(94, Health); // once 5 + level 1
        Assert.InRange(Vector2.Distance(skeleton.transform.position, atPlayer), 0.1f, 0.25f); // moved back
        Engine.Run(2.5f);
        Assert.True(Vector2.Distance(skeleton.transform.position, atPlayer) > 0.4f); // dodged

        ToLevel(5, 3);
        var boss = Assert.IsType<SkeletonEnemy>(Assert.Single(Enemies));
        P.position = new Vector3(60, 0);
        Engine.Step();
        int slain = 0;
        // Runs at least once (slain == 0), because the first copy only appears after the first hit
        // on the boss.
        for (GameObject copy; (copy = Named("SkeletonCopy(Clone)").FirstOrDefault()) != null || slain == 0; slain++)
        {
            float before = BarScale(boss);
            Hit(boss, 50); // immortal; the first hit calls a copy
            Assert.Equal(before, BarScale(boss));
            (copy ?? Named("SkeletonCopy(Clone)").Single()).GetComponent<IDamageable>().takeDamage(999, 6, null);
            Engine.Step();
            Assert.True(BarScale(boss) < before); // a slain copy hurts its boss
        }
        // 1 + 2 + 3 copies over the rounds.
        Assert.Equal(6, slain); // 1, then 2 after the first, 3 after the third
        int gold = int.Parse(Text("GoldText"));
        Hit(boss, 9999);
        Engine.Step();
        // 5 * (2 + 5) = 35.
        Assert.Equal(gold + 35, int.Parse(Text("GoldText"))); // 5 * (2 + level 5)
        // The level text without its first four characters.
        Assert.Equal(Text("LvLText")[4..], Text("SkillPointsText")); // one a level up, one for the boss
        Assert.Empty(Problems);
    }

    [Fact]
    public void ShadowDashesEveryFewSecondsAndBossSendsCopies()
    {
        var shadow = Enter(5)[0];
        P.position = new Vector3(60.8f, 0.6f); // only the first one sees him
        var dashBox = shadow.GetComponent<BoxCollider2D>();
        Engine.Run(1.3f);
        Assert.False(dashBox.enabled);
        Engine.Run(0.3f); // 1.4 s after he saw the player
        Assert.True(dashBox.enabled && Sprite(shadow) == "BlurredShadow");
        Engine.Run(0.8f);
        Assert.False(dashBox.enabled || Sprite(shadow) != "Shadow");
        Assert.Equal(91, Health); // once 8 + level 1
        Engine.Run(3f);
        Assert.Equal(91, Health);
        Engine.Run(2f);
        Assert.Equal(82, Health);

        ToLevel(5, 5);
        Assert.IsType<ShadowEnemy>(Assert.Single(Enemies));
        P.position = new Vector3(60, 0);
        Engine.Run(1.5f);
        Assert.InRange(Named("ShadowCopy(Clone)").Length, 2, 4);
        Engine.Run(3f);
        // Each boss hit is 8 + 5 + 5 = 18, so the loss is a multiple of 18.
        Assert.True(Health < 82 && (82 - Health) % 18 == 0, "health " + Health); // 8 + level 5 + 5 as boss
        Assert.Empty(Problems);
    }

    [Fact]
    public void NoInputRedLightStompsLocksOptionsAndBossPunishesKeys()
    {
        var girl = Enter(2)[0];
        P.position = new Vector3(59.5f, -0.5f); // only the first one sees him
        Engine.Step();
        Assert.True(Said("GREEN LIGHT!"));
        Engine.Run(1f);
        Tap(KeyCode.Escape); // paused longer than the green light's 3 s: the 2 s left still pass after it
        Engine.Run(5f);
        Tap(KeyCode.Escape);
        Engine.Run(1.5f);
        Assert.NotEqual("HappyGirlRed", Sprite(girl));
        Engine.Run(0.6f);
        Assert.True(Said("RED LIGHT!"));
        Engine.Run(0.2f);
        Assert.Equal("HappyGirlRed", Sprite(girl));
        Tap(KeyCode.Escape);
        Assert.False(Shown("OptionsUi")); // locked
        Assert.Equal("PlayerCantEscSound", Find("ErrorAudio").GetComponent<AudioSource>().lastPlayed.name);
        Engine.Run(0.5f);
        P.position = Named("Stomp(Clone)")[0].transform.position;
        Engine.Run(1.5f);
        Assert.Equal(39, Named("Stomp(Clone)").Length); // 3 + 9 + 27
        Assert.True(Health < 100 && (100 - Health) % 5 == 0, "health " + Health); // 4 + level 1
        Engine.Run(2f); // the red light lasts 4 s
        Tap(KeyCode.Escape);
        Assert.True(Shown("OptionsUi"));
        Tap(KeyCode.Escape);

        ToLevel(5, 2);
        Assert.IsType<NoInputEnemy>(Assert.Single(Enemies));
        P.position = new Vector3(60, 0);
        Engine.Step();
        // Moved after one step, once the boss has seen the player.
        P.position = new Vector3(66, 0); // out of the stomps' reach
        int health = Health;
        Engine.Press(KeyCode.P);
        Engine.Run(2f); // green light: keys are free
        Engine.Release(KeyCode.P);
        Assert.Equal(health, Health);
        Engine.Run(1.5f);
        Engine.Press(KeyCode.P);
        Engine.Run(0.3f);
        Assert.True(Health < health && (health - Health) % 14 == 0, "health " + Health); // 4 + level 5 + 5 as boss
        Engine.Release(KeyCode.P);
        var boss = (NoInputEnemy)Enemies[0];
        boss.SpawnStomp(P.position); // two stomps hold him, the first one's hit kills him
        boss.SpawnStomp(P.position);
        Stats.takeDamage(Health - 1, -1);
        Engine.Run(1.1f);
        Assert.Equal((Vector3.zero, "100/100", 0), (P.position, Text("HealthText"), Named("Stomp(Clone)").Length)); // woke in town unhurt
        Assert.Empty(Problems);
    }

    [Fact]
    public void DamageGoesBothWaysToDeath()
    {
        // Defense 50 turns a swing of 6 into 6 * 100 / 150 = 4.
        var data = new DataToLoadSave { PlayerLvL = 1, PlayerDmg = 10, PlayerMaxHealth = 8, PlayerDefense = 50 };
        data.Equipment.AddRange(new Item[] { null, null, new Weapon(1, 10, 6, -1) }); // the whip
        WriteSave(data);
        var es = Enter(3);
        P.position = new Vector3(60, -1.2f);
        BuffsManager.Instance.InitBuff(BuffType.Thorn, 60); // the potions' buffs
        BuffsManager.Instance.InitBuff(BuffType.Lifesteal, 60);
        Engine.Press(KeyCode.Mouse0);
        Aim(es[0], 1.15f);
        // 10 of 40 taken: 1 - 0.25 = 0.75.
        Assert.Equal(0.75f, BarScale(es[0])); // 10 of 40, as it came near
        Engine.Release(KeyCode.Mouse0);
        Aim(es[0], 1f);
        Assert.Equal(4, Health); // it swings once: 6 * 100 / (100 + defense)
        Engine.Press(KeyCode.Mouse0);
        Aim(es[0], 10f); // knocked back at each swing of the whip
        Engine.Release(KeyCode.Mouse0);
        Assert.True(es[0] == null);
        // Exp is 3 of the 50 needed at level 1.
        Assert.Equal(("3", 3 / 50f), (Text("GoldText"), Find("ExpBar").GetComponent<Image>().fillAmount)); // 2 + level 1
        Assert.Equal(6, Health); // 8 - 4, +1 life steal for each of the two later hits
        P.position = es[1].transform.position + Vector3.down * 0.5f;
        int death = -1;
        HealthBar.OnPlayerDeath died = w => death = w;
        HealthBar.OnDeath += died;
        Engine.Run(1.5f);
        Assert.Equal(2, Health);
        // A tenth of 6 back: 1 - 0.6 / 40 = 0.985.
        Assert.Equal(1 - 0.6f / 40, BarScale(es[1]), 4); // thorn: a tenth of the swing back
        Engine.Run(10f);
        HealthBar.OnDeath -= died;
        Assert.Equal(0, death); // GameManager.whichDeath: not the big dungeon
        Assert.Equal((Vector3.zero, "8/8", "You died!"), (P.position, Text("HealthText"), Text("PopUpTitle")));
        Assert.Empty(Enemies);
        Assert.Equal("3", Text("GoldText")); // cleared away, no reward
        Assert.Empty(Problems);
    }

    [Fact]
    public void DebuffTicksOnceASecondAndShowsOnTheEnemy()
    {
        var skeleton = Enter(3)[0];
        var bar = Bar(skeleton);
        bar.SetDebuff(5, 4, 0); // as the whip's fire trail does
        Assert.True(bar.HasFlameDebuff());
        Assert.Equal("FireDebuff", bar.transform.Find("Debuff0").GetComponent<SpriteRenderer>().sprite.name);
        Engine.Run(1.01f);
        // One tick of 4: 1 - 4 / 40 = 0.9.
        Assert.Equal(0.9f, BarScale(skeleton), 4); // 4 of 40
        bar.SetDebuff(5, 4, 0); // renewed: one icon, the time starts again
        Assert.Single(bar.GetComponentsInChildren<Transform>(), t => t.name == "Debuff0");
        Engine.Run(5f);
        // 6 ticks of 4 = 24, leaving 16 / 40 = 0.4.
        Assert.Equal(0.4f, BarScale(skeleton), 4); // 6 ticks
        Assert.Null(bar.transform.Find("Debuff0"));
        bar.SetDebuff(5, 0, 2); // a bleed
        Assert.False(bar.HasFlameDebuff());
        Assert.Empty(Problems);
    }

    [Fact]
    public void ClearedLevelOpensPortalsPotionRerollsOneLeadsOn()
    {
        var data = new DataToLoadSave();
        for (int i = 0; i < 2; i++) data.InventorySlots.Add(new Item { itemType = Item.Itemtype.PotionOfChanging });
        WriteSave(data);
        var es = Enter(2);
        P.position = new Vector3(59.5f, -0.5f);
        Engine.Run(4f); // red light: stomps around
        foreach (var e in es) Hit(e, 9999);
        Engine.Step();
        var first = Portals;
        // [11..^7] drops "AfterPortal" (11 characters) and "(Clone)" (7 characters).
        Assert.Equal(new[] { "Normal", "Normal2", "Hard" }, first.Select(t => t.name[11..^7]));
        Assert.All(first, t => Assert.InRange(Vector2.Distance(t.position, P.position), 0.3f, 1.5f));
        Tap(KeyCode.Tab);
        Engine.PointerEnter(Find("InventorySlot0"));
        Tap(KeyCode.Mouse1);
        Assert.True(first.All(t => t == null) && Portals.Length == 3 && Named("Stomp(Clone)").Any());
        P.position = Portals[2].position; // the hard one
        Engine.Step();
        // The hard portal doubles the count: (2 + 2 / 2) * 2 = 6.
        Assert.Equal((new Vector3(60, -2), 2, 6), (P.position, Lvl, Enemies.Length)); // (2 + 2 / 2) * 2
        Assert.True(Portals.Length == 0 && Named("Stomp(Clone)").Length == 0);

        var doorBox = Find("DungeonLevelManager").GetComponent<BoxCollider2D>();
        var tiles = Find("DungeonTilemap").GetComponent<UnityEngine.Tilemaps.Tilemap>();
        var door = new Vector3Int(60, 3, 0);
        ToLevel(10, 5); // shadows: no immortal boss
        Hit(Assert.Single(Enemies), 99999);
        Engine.Step();
        Assert.Empty(Portals); // from level 10 none after a boss, the doors open
        Assert.False(tiles.GetTile(door) != null || doorBox.enabled);
        Engine.PointerEnter(Find("InventorySlot1"));
        Tap(KeyCode.Mouse1);
        Assert.InRange(Portals.Length, 1, 3); // from level 10 each at random
        P.position = Portals[0].position;
        Engine.Step();
        // 2 + 11 / 2 = 7 enemies at level 11.
        Assert.Equal((11, 7), (Lvl, Enemies.Length));
        Assert.True(tiles.GetTile(door) != null && doorBox.enabled);
        Assert.Empty(Problems);
    }

    [Fact]
    public void BestiaryUnlocksOnSightTargetsFollowReachBossesWearLabels()
    {
        var es = Enter(3);
        var entry = Find("Bestiary").transform.GetChild(0).GetComponent<Image>(); // the skeleton's
        Engine.PointerEnter(entry.gameObject);
        Assert.Equal(("QuestionMark", "Not unlocked yet!"), (entry.sprite.name, Text("ToolTipTitle")));
        Engine.PointerExit(entry.gameObject);
        Assert.Empty(Targets);
        P.position = new Vector3(60, -1.2f); // the first one in sight and in reach, the second in neither
        Engine.Step();
        Engine.PointerEnter(entry.gameObject);
        Assert.Equal(("Enemy0", "Skeleton"), (entry.sprite.name, Text("ToolTipTitle")));
        Assert.Equal(new[] { Bar(es[0]).transform }, Targets);
        Hit(es[0], 999);
        P.position = es[1].transform.position;
        // 0.04 s is two steps of 0.02.
        Engine.Run(0.04f);
        Assert.Equal(new[] { Bar(es[1]).transform }, Targets); // the dead one left

        ToLevel(5, 5);
        var boss = Enemies[0];
        var label = Find("EnchantLabel(Clone)").transform;
        var text = label.GetComponentInChildren<TextMeshProUGUI>();
        Assert.Equal(("Boss", Color.red), (text.text, text.color));
        P.position = new Vector3(60, 0);
        Engine.Run(3f); // a dash and a jump away
        Assert.True(Vector2.Distance(label.position, boss.transform.position + Vector3.down * 0.1f) < 0.2f);
        Hit(boss, 99999);
        Engine.Run(0.04f);
        Assert.True(label == null);
        Assert.Empty(Problems);
    }

    [Fact]
    public void EscapePausesTheDungeonAndContinuesIt()
    {
        var skeleton = Enter(3)[0];
        P.position = new Vector3(60, -1.2f);
        BuffsManager.Instance.InitBuff(BuffType.Thorn, 2);
        Engine.Run(1f); // the skeleton on its way to the player
        Tap(KeyCode.Escape);
        Assert.True(Shown("OptionsUi"));
        var at = skeleton.transform.position;
        Engine.Press(KeyCode.D);
        Engine.Run(5f);
        Engine.Release(KeyCode.D);
        // While paused, the skeleton, the player (D held) and health all stay as they were.
        Assert.Equal((at, new Vector3(60, -1.2f), 100), (skeleton.transform.position, P.position, Health));
        Assert.Single(Named("Buff(Clone)")); // its 2 s stand still
        Tap(KeyCode.Escape);
        Assert.False(Shown("OptionsUi"));
        Engine.Run(3f);
        // One swing of 5 + level 1 after continuing: 100 - 6 = 94.
        Assert.True(skeleton.transform.position != at && Health == 94 && Named("Buff(Clone)").Length == 0);
        Assert.Empty(Problems);
    }
}
