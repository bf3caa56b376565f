using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Tilemaps;
using static SceneBuilder;

// The dungeon, around (60,0). What a player reaches:
//   (60,-2)    where the town's Portal (its child 0) and every level portal bring the player
//   (60,0.5)   EnemySpawnCenter: the level's enemies spawn within 1 of it (they see the player from 1.5)
//   x < 58 and x > 62 (y -5..4): the room's walls DungeonWallLeft, DungeonWallRight (tag "Collision")
//   (59..60,3) and (59..60,-4): the door tiles (DungeonTilemap); DungeonLevelManager (60,3) holds the door barrier collider
//   near the player when a level is cleared: AfterPortalNormal(Clone), AfterPortalNormal2(Clone), AfterPortalHard(Clone)
//   (walk into one, or `goto` it, for the next level; the hard one spawns twice the enemies)
// Enemy prefabs: root (Enemy, NavMeshAgent, AudioSource), child 0 "<Name>Hitbox" (trigger box, EnemyHealthBar, bar child),
// child 1 "<Name>Sprite". Bestiary indices: Skeleton 0, Happy Girl (NoInputEnemy) 7, Shadow 11.
public static partial class GameScene
{
    /// <summary>
    /// Shared by the town's portal arrival and every level portal's arrival child, so each level
    /// starts at the same spot.
    /// </summary>
    static readonly Vector3 DungeonArrival = new Vector3(60, -2, 0);

    static void BuildDungeon()
    {
        // A 0.3 square trigger.
        var skeletonAttack = DungeonPf(DungeonTrigger(Obj("SkeletonAttack"), 0.3f));
        var stomp = Obj("Stomp");
        stomp.AddComponent<SpriteRenderer>().sprite = Art("Stomp");
        var stompCircle = stomp.AddComponent<CircleCollider2D>();
        stompCircle.radius = 0.15f;
        stompCircle.isTrigger = true;
        Add<EntitiesAssets>(Obj("EntitiesAssets"), "Pets", new[] { Art("Pet0"), Art("Pet1") },
            "NecroMancerSkeleton", new[] { Art("NecroSkeleton"), Art("NecroSkeletonDead") },
            "deadEnemies", new[] { Art("DeadSkeleton"), Art("DeadShadow"), Art("DeadHappyGirl") },
            "DeadDruideSprite", Art("DeadDruide"), "DeadShadowSprite", Art("DeadShadow"), "BlurredShadowSprite", Art("BlurredShadow"),
            "normalShadowSprite", Art("Shadow"), "vulcanicFireProjectileDecay", Art("VulcanicDecay"),
            "PlayerDeadSprite", Art("PlayerDead"), "PlayerNotDeadSprite", Art("Player"),
            "skeletonAttackPf", skeletonAttack, "NoInputStompPf", DungeonPf(stomp));

        // Enchant effects: the game holds no code for them, so plain placeholder prefabs.
        var enchanted = Add<EnemyEnchantedAssets>(Obj("EnemyEnchantedAssets"), "Sprites", new[] { Art("Enchant") });
        // These names are fields of EnemyEnchantedAssets set by name, so each one must match a
        // field exactly.
        foreach (var f in new[] { "BuffingAura", "IncreasingPuddle", "MagicBubble", "StunSnareEnchantPf", "VoidPortalPf", "EmptyPfForBehaviours",
            "VoidPortalProjectile", "EnchantPf", "HealingAura", "FireLine", "ExplosiveArea", "DamageBubble", "Hook" })
            Set(enchanted, f, DungeonPf(Obj(f)));

        // The enchant label that follows an enchanted enemy (UiController: child 0 / child 0 is the text).
        var label = Obj("EnchantLabel");
        Text("EnchantLabelText", Obj("EnchantLabelBack", label.transform).transform);
        Add<EnchantManager>(Obj("EnchantLabels", WorldCanvas), "enchantUiPf", DungeonPf(label));

        // Enemies.
        var skeletonCopy = Obj("SkeletonCopy");
        // Only the skeleton copy gets a NavMeshAgent and an AudioSource; the shadow copy is just a
        // sprite and a trigger.
        skeletonCopy.AddComponent<NavMeshAgent>();
        skeletonCopy.AddComponent<AudioSource>();
        skeletonCopy.AddComponent<SpriteRenderer>().sprite = Art("SkeletonCopy");
        DungeonTrigger(skeletonCopy, 0.16f);
        var shadowCopy = Obj("ShadowCopy");
        shadowCopy.AddComponent<SpriteRenderer>().sprite = Art("Shadow");
        DungeonTrigger(shadowCopy, 0.16f);

        // Arguments: scale, bestiary index, damage, starting health, attack speed. The bestiary
        // index points into the town's 14 Enemy sprites, so it must stay below 14.
        var skeleton = DungeonEnemy<SkeletonEnemy>("Skeleton", 0.7f, 0, 5, 30, 2f);
        Set(skeleton, "skeletonCopyPf", DungeonPf(skeletonCopy));
        var noInput = DungeonEnemy<NoInputEnemy>("HappyGirl", 0.7f, 7, 4, 40, 0.4f);
        Set(noInput, "RedSprite", Art("HappyGirlRed"));
        var shadow = DungeonEnemy<ShadowEnemy>("Shadow", 1f, 11, 8, 25, 5f);
        Set(shadow, "shadowPf", DungeonPf(shadowCopy));
        // A second box on the shadow's root, besides the hitbox child.
        DungeonTrigger(shadow.gameObject, 0.16f).enabled = false; // the dash hitbox, on while dashing
        // The enemies become prefabs only after all their fields are set.
        foreach (var pf in new Enemy[] { skeleton, shadow, noInput }) DungeonPf(pf);

        var projectiles = Obj("EnemyProjectiles", Vector3.zero);
        // Same point as EnemyManager; enemies spawn within spawnRadius 1 of it.
        var spawnCenter = Obj("EnemySpawnCenter", new Vector3(60, 0.5f, 0));

        // Level portals (child 0: where the player arrives for the next level).
        var portals = new Transform[3];
        // Index 2 is the hard portal, the only one with isHardMode true.
        string[] kinds = { "Normal", "Normal2", "Hard" };
        for (int i = 0; i < 3; i++)
        {
            var portal = Obj("AfterPortal" + kinds[i]);
            portal.AddComponent<SpriteRenderer>().sprite = Art("AfterPortal" + kinds[i]);
            portal.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.1f);
            Add<AfterPortal>(portal, "isHardMode", i == 2);
            // Each portal's arrival child sits at DungeonArrival, so a new level starts where the
            // first one did.
            Obj("AfterPortal" + kinds[i] + "Arrival", DungeonArrival, portal.transform);
            portals[i] = DungeonPf(portal);
        }

        // The room's doors: closed while a level runs, open (tiles removed) when it is cleared.
        var tilemap = Obj("DungeonTilemap", Vector3.zero).AddComponent<Tilemap>();
        // The same tile instances go to ChangeDungeonLvlManager, so it can put the closed doors
        // back.
        Tile top = Tile.Create("ClosedDoorTop", Art("ClosedDoorTop")), bot = Tile.Create("ClosedDoorBot", Art("ClosedDoorBot"));
        var topDoors = new[] { new Vector3Int(59, 3, 0), new Vector3Int(60, 3, 0) };
        var botDoors = new[] { new Vector3Int(59, -4, 0), new Vector3Int(60, -4, 0) };
        foreach (var cell in topDoors) tilemap.SetTile(cell, top);
        foreach (var cell in botDoors) tilemap.SetTile(cell, bot);
        var levels = Obj("DungeonLevelManager", new Vector3(60, 3, 0));
        // 2 wide at (60,3), so it spans x 59 to 61 across the top door cells.
        levels.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.3f);
        var changeLvl = Add<ChangeDungeonLvlManager>(levels, "TileMapToChangeTiles", tilemap, "closedDoorTileTop", top,
            "closedDoorTileBot", bot, "TopDoors", topDoors, "BotDoors", botDoors, "DungeonPortals", portals);
        Set(Managers.GetComponent<ItemsScript>(), "_changeDungeonLvlManager", changeLvl); // the potion of changing

        // The room's side walls, rock 2 thick (tag "Collision": the spear's run and the whip's fire trail end there).
        foreach (float x in new[] { 57f, 63f })
        {
            // Width 2 at x 57 and 63 puts the inner faces at x 58 and 62, and height 9 at y -0.5
            // covers y -5 to 4.
            var wall = Obj(x < 60 ? "DungeonWallLeft" : "DungeonWallRight", new Vector3(x, -0.5f, 0));
            wall.tag = "Collision";
            wall.AddComponent<BoxCollider2D>().size = new Vector2(2, 9);
        }

        Add<EnemyManager>(Obj("EnemyManager", new Vector3(60, 0.5f, 0)), "EnemyProjectilesContainer", projectiles.transform,
            "enemiesPf", new[] { skeleton.transform, shadow.transform, noInput.transform }, "spawnCenter", spawnCenter.transform,
            "spawnRadius", 1f, "changeDungeonLvlManager", changeLvl);

        // "The death" debuff's companion skeleton (CompanionSkeleton is added when it spawns).
        var companion = Obj("CompanionSkeleton");
        companion.AddComponent<NavMeshAgent>();
        companion.AddComponent<SpriteRenderer>().sprite = Art("NecroSkeleton");
        Add<SkeletonSpawner>(Obj("SkeletonSpawner", Vector3.zero), "skeleton", DungeonPf(companion));
    }

    // An enemy (made a prefab by the caller): root (T, NavMeshAgent, AudioSource), child 0 the hitbox with EnemyHealthBar, child 1 the sprite.
    static T DungeonEnemy<T>(string name, float scale, int bestiary, int dmg, int health, float attackSpeed) where T : Enemy
    {
        var go = Obj(name);
        go.transform.localScale = new Vector3(scale, scale, 1);
        // Speed 0.3 for every enemy kind built here.
        go.AddComponent<NavMeshAgent>().speed = 0.3f;
        go.AddComponent<AudioSource>();
        var hitbox = Obj(name + "Hitbox", go.transform);
        DungeonTrigger(hitbox, 0.16f);
        var bar = Obj(name + "HealthBar", hitbox.transform);
        // The bar sits 0.12 above the hitbox's centre.
        bar.transform.localPosition = new Vector3(0, 0.12f, 0);
        bar.AddComponent<SpriteRenderer>().sprite = Art("EnemyHealthBar");
        Add<EnemyHealthBar>(hitbox, "bar", bar.transform);
        Obj(name + "Sprite", go.transform).AddComponent<SpriteRenderer>().sprite = Art(name);
        // Field names are set by string and must match Enemy's fields.
        return Add<T>(go, "whichEnemy", bestiary, "dmg", dmg, "Startinghealth", health, "attackSpeed", attackSpeed);
    }

    /// <summary>
    /// A square trigger with sides of the given size.
    /// </summary>
    static BoxCollider2D DungeonTrigger(GameObject go, float size)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = true;
        return box;
    }

    static Transform DungeonPf(GameObject go) => Engine.MakePrefab(go).transform;
    static Transform DungeonPf(Component c) => DungeonPf(c.gameObject);
}
