using UnityEngine;
using static SceneBuilder;

// Items part: item and weapon assets, the inventory (Tab), the shortcut bar (keys 1..3), the player's weapon and its
// abilities, world items and loot. Coordinates: nothing of this part is walked to; items dropped in the world
// (ItemWorld(Clone), under GameManager) lie where they were spawned and the player's ItemsPickUp box takes them.
// Names the host addresses: InventoryPanel, InventorySlot0..29 (made at Start; hover + Mouse1 uses an item, drop moves it),
// HeadSlot, ChestSlot, WeaponSlot (drop targets), ShortCutSlot1..3 (in the panel: drop an item on one), ShortCut1..3 (the
// bar), AbilityInHand (hover: the ability's tooltip), WeaponParent (the player's child holding the weapon), WhipWeapon(Clone).
public static partial class GameScene
{
    static void BuildItems()
    {
        var inventory = Player.GetComponent<PlayerInventory>();

        // Asset holders: every sprite is a placeholder named after its field
        var items = ItemsPlaceholders(Managers.AddComponent<ItemAssets>());
        var world = Obj("ItemWorld");
        world.AddComponent<SpriteRenderer>();
        ItemsCircle(world, 0.08f);
        world.AddComponent<ItemWorld>();
        items.ItemWorldPf = Engine.MakePrefab(world).transform;
        items.ItemUiPf = Engine.MakePrefab(ItemsSlot("InventorySlot", null).gameObject).transform;

        var weapons = ItemsPlaceholders(Managers.AddComponent<WeaponEquipAssets>());
        weapons.HandWeaponPf = ItemsHeld("HandWeapon");
        weapons.StaffWeaponPf = ItemsHeld("StaffWeapon");
        weapons.SwordWeaponPf = ItemsHeld("SwordWeapon");
        weapons.BowWeaponPf = ItemsHeld("BowWeapon");
        weapons.SpearWeaponPf = ItemsHeld("SpearWeapon");
        weapons.NunChucksWeaponPf = ItemsHeld("NunChucksWeapon");
        weapons.DaggerWeaponPf = ItemsHeld("DaggerWeapon");
        weapons.ScytheWeaponPf = ItemsHeld("ScytheWeapon");
        // the whip: its arc (collider, on while it attacks) and child 0, the arc's preview (LeftShift)
        var whip = Obj("WhipWeapon");
        whip.AddComponent<SpriteRenderer>().sprite = Art("WhipWeapon");
        whip.AddComponent<Animator>();
        ItemsBox(whip, new Vector2(0.3f, 0.2f), new Vector2(0.15f, 0));
        Obj("WhipVisual", whip.transform).AddComponent<SpriteRenderer>().sprite = Art("WhipArc");
        whip.AddComponent<Whip>();
        weapons.WhipWeaponPf = Engine.MakePrefab(whip).transform;
        // tools hit a Resource whose getWhich() is theirs: 0 stone and ores, 1 trees, 2 herbs
        weapons.PickAxeToolPf = ItemsTool("PickAxeTool", 0);
        weapons.AxeToolPf = ItemsTool("AxeTool", 1);
        weapons.HoeToolPf = ItemsTool("HoeTool", 2);

        // The weapon in hand (turned toward the mouse) and the weapon's ability, both following the player
        var weaponParent = Obj("WeaponParent", Player.transform);
        weaponParent.AddComponent<AudioSource>().playOnAwake = false;
        weaponParent.AddComponent<WeaponParent>();
        inventory.startingWeapon = new Weapon(1, 0, 6, -1); // a new game's weapon and a reset's: the whip (a loaded save brings its own)
        Abilities();

        // World items, their labels, loot, the use of items, the equipment's bonus stats
        var descHolder = Obj("ItemDescHolder", WorldCanvas);
        var desc = Obj("ItemDesc");
        var texts = Obj("ItemDescTexts", desc.transform).transform;
        Text("ItemRarity", texts);
        Text("ItemName", texts);
        desc.AddComponent<ItemDescController>();
        Add<ItemWorldManager>(Managers, "ItemDescPf", Engine.MakePrefab(desc).transform, "ItemDescHolder", descHolder.transform);
        Managers.AddComponent<LootManager>();
        Managers.AddComponent<BonusStatsManager>();
        Add<ItemsScript>(Managers, "_buffsManager", Canvas.GetComponentInChildren<BuffsManager>(true));

        // The inventory: Tab opens InventoryPanel; equipment slots head, chest, weapon
        var uiGo = Obj("InventoryCanvas", Canvas);
        var panel = Obj("InventoryPanel", uiGo.transform, false).transform;
        var equipment = new[] { ItemsSlot("HeadSlot", panel), ItemsSlot("ChestSlot", panel), ItemsSlot("WeaponSlot", panel) };
        var hud = Obj("ItemsHud", Canvas).transform;
        var inHand = Image("AbilityInHand", hud, Art("EmptyHand"));
        Image("AbilityCooldown", inHand.transform, Art("AbilityCooldown"));
        var ui = Add<UIPlayerInventory>(uiGo, "inventory", inventory, "InventoryPanel", panel,
            "SlotsContainer", Obj("SlotsContainer", panel).transform, "EquipmentSlots", equipment,
            "AbilityInHand", inHand.gameObject.AddComponent<AbilityInHand>());
        Set(Managers.GetComponent<GameManager>(), "UiInventory", ui);

        // The shortcut bar: an item dropped on ShortCutSlotN (in the panel) is used with key N, shown on ShortCutN
        var bar = Obj("ShortCutBar", hud).transform;
        for (int id = 1; id <= 3; id++)
        {
            var slot = Obj("ShortCutSlot" + id, panel);
            Image("ShortCutSlot" + id + "Icon", slot.transform);
            var shown = Image("ShortCut" + id, bar);
            var slotDrop = slot.AddComponent<ShortCutSlot>();
            Set(slotDrop, "thisShortCut", Add<ShortCutItem>(shown.gameObject, "keyToPressForShortCut", KeyCode.Alpha0 + id, "id", id,
                "_UiImage", shown, "_inventory", inventory, "_slot", slotDrop));
        }
    }

    // WeaponsAbilityManager (a player child: the sword's whirl spins around it, the whip's trail starts there) gets one
    // prefab per weapon 0..8; the weapons without an ability class of their own get the plain WeaponAbility.
    static void Abilities()
    {
        var plain = Engine.MakePrefab(Obj("WeaponAbility"));
        plain.AddComponent<WeaponAbility>();

        var comet = Obj("Comet");
        comet.AddComponent<SpriteRenderer>().sprite = Art("Comet");
        ItemsCircle(comet, 0.15f).enabled = false;
        comet.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic; // the static container has no body
        var circle = Obj("CometCircle");
        circle.AddComponent<SpriteRenderer>().sprite = Art("CometCircle");
        var staff = Obj("StaffAbility");
        Add<StaffAbility>(staff, "Comet", Engine.MakePrefab(comet).transform, "HitBoxCirle", Engine.MakePrefab(circle).transform);

        var whirl = Obj("Whirl");
        whirl.AddComponent<SpriteRenderer>().sprite = Art("Whirl");
        ItemsCircle(whirl, 0.3f);
        var sword = Obj("SwordAbility");
        Add<SwordAbility>(sword, "whirlPf", Engine.MakePrefab(whirl).transform);

        var trail = Obj("WhipFireTrail");
        trail.AddComponent<SpriteRenderer>().sprite = Art("WhipFireTrail");
        ItemsCircle(trail, 0.05f);
        trail.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var whipAbility = Obj("WhipAbility");
        Add<WhipAbility>(whipAbility, "FireTrailPf", Engine.MakePrefab(trail).transform);

        // the spear runs with the catcher in front (its up toward the mouse) and spins around the player at a wall
        var catcher = Obj("EnemiesCatcher");
        catcher.AddComponent<SpriteRenderer>().sprite = Art("SpearRun");
        ItemsBox(catcher, new Vector2(0.2f, 0.3f), new Vector2(0, 0.15f));
        catcher.AddComponent<EnemiesCatcher>();
        var allAround = Obj("SpearAllAround");
        allAround.AddComponent<SpriteRenderer>().sprite = Art("SpearAllAround");
        ItemsCircle(allAround, 0.3f);
        allAround.AddComponent<SpearAllAround>();
        var spear = Obj("SpearAbility");
        Add<SpearAbility>(spear, "catcherPf", Engine.MakePrefab(catcher).transform, "allAroundPf", Engine.MakePrefab(allAround).transform);

        var scythe = Obj("ScytheAbility");
        scythe.AddComponent<ScytheAbility>();

        var p = plain.transform;
        Add<WeaponsAbilityManager>(Obj("WeaponsAbilityManager", Player.transform), "WeaponsAbilityStaticContainer",
            Obj("WeaponsAbilityStaticContainer", Vector3.zero).transform, "WeaponAbilitiesPf", new[] { p,
            Engine.MakePrefab(staff).transform, Engine.MakePrefab(sword).transform, p, Engine.MakePrefab(spear).transform, p,
            Engine.MakePrefab(whipAbility).transform, p, Engine.MakePrefab(scythe).transform });
    }

    // An item slot (DragDrop): child 0 is the item's icon
    static DragDrop ItemsSlot(string name, Transform parent)
    {
        var slot = Obj(name, parent);
        Image(name + "Icon", slot.transform).enabled = false;
        return slot.AddComponent<DragDrop>();
    }

    // A weapon without an attack of its own: only held
    static Transform ItemsHeld(string name)
    {
        var go = Obj(name);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        return Engine.MakePrefab(go).transform;
    }

    static Transform ItemsTool(string name, int which)
    {
        var go = Obj(name);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        go.AddComponent<Animator>();
        ItemsBox(go, new Vector2(0.2f, 0.2f), new Vector2(0.1f, 0));
        Add<Tool>(go, "which", which);
        return Engine.MakePrefab(go).transform;
    }

    static T ItemsPlaceholders<T>(T assets)
    {
        foreach (var f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(Sprite)) f.SetValue(assets, Art(f.Name));
            if (f.GetValue(assets) is Sprite[] sprites)
                for (int i = 0; i < sprites.Length; i++) sprites[i] = Art(f.Name + i);
        }
        return assets;
    }

    static CircleCollider2D ItemsCircle(GameObject go, float radius)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        return c;
    }

    static void ItemsBox(GameObject go, Vector2 size, Vector2 offset)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.isTrigger = true;
        c.size = size;
        c.offset = offset;
    }
}
