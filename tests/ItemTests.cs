/*
 * Checks what items do in play: using them from the inventory, the personal chest and the shortcut
 * keys, picking them up from the world, adding equipment bonus stats within their caps, dragging
 * them between containers, and using tools on resources. Each test starts a game and gives items
 * through the player's inventory. It then drives the game with key taps, hovers, drops and frame
 * steps through Engine, and asserts on scene objects, texts and inventory slots. The helpers reach
 * the player through GameManager.instance, so they only work after StartGame. Slot indices in the
 * tests rely on given items filling slots 0, 1, 2 and so on in the order they were given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = Item.Itemtype;

public class ItemTests : GameTest
{
    /// <summary>
    /// Looked up on every access rather than held, so after Restart it follows the new scene's
    /// player.
    /// </summary>
    static PlayerInventory Inv => GameManager.instance.Player.GetComponent<PlayerInventory>();
    /// <summary>
    /// Sets LvL and LootBagLvl to the same level, so I(T.Lootbag, 1) is a level 1 loot bag.
    /// </summary>
    static Item I(T type, int lvl = 0) => new Item { itemType = type, LvL = lvl, LootBagLvl = lvl };
    /// <summary>
    /// Adds the items in argument order, one AddItem call each.
    /// </summary>
    static void Give(params Item[] items) => Array.ForEach(items, Inv.AddItem);
    /// <summary>
    /// Only active objects count, so feedback popups that are no longer active drop out.
    /// </summary>
    static string[] Texts(string name) =>
        Engine.Objects().Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<TextMeshProUGUI>().text).ToArray();
    static Image Icon(string name) => Find(name).GetComponent<Image>();
    /// <summary>
    /// The slot number in the name matches the index into Inv.slots, which the drag assertions rely
    /// on.
    /// </summary>
    static GameObject Slot(int i) => Find("InventorySlot" + i);
    /// <summary>
    /// Chest slots are picked by child order under ChestSlots, not by name.
    /// </summary>
    static GameObject ChestSlot(int i) => Find("ChestSlots").transform.GetChild(i).gameObject;
    /// <summary>
    /// A null result means the chest slot is empty.
    /// </summary>
    static Item InChest(int i) => ChestSlot(i).GetComponent<DragDrop>().getItem();
    /// <summary>
    /// Empty inventory slots are null entries, so this is the number of items held.
    /// </summary>
    static int Count => Inv.slots.Count(s => s != null);
    /// <summary>
    /// Only spawned copies end in (Clone), so AfterPortal objects already placed in the scene are
    /// not counted.
    /// </summary>
    static int Portals => Engine.Objects().Count(g => g.name.StartsWith("AfterPortal") && g.name.EndsWith("(Clone)"));

    // hover the slot and right click it, as a player uses an item
    static void Use(GameObject slot) { Engine.PointerEnter(slot); Tap(KeyCode.Mouse1); Engine.PointerExit(slot); Engine.Step(); }
    /// <summary>
    /// Moves the player there directly instead of walking, then steps one frame so the new position
    /// takes effect before the caller asserts.
    /// </summary>
    static void Goto(string name) { GameManager.instance.Player.position = Find(name).transform.position; Engine.Step(); }
    /// <summary>
    /// items[i] goes into chest slot i, so argument order is slot order.
    /// </summary>
    static void Chest(params Item[] items) { for (int i = 0; i < items.Length; i++) GameManager.instance.personalPlayerChest.AddItemAtSlot(items[i], i); }
    /// <summary>
    /// Stands at the chest, then presses Tab and E in that order.
    /// </summary>
    static void OpenChest() { Goto("PersonalChest"); Tap(KeyCode.Tab); Tap(KeyCode.E); }

    /// <summary>
    /// Fourteen items are used once each: four potions that leave buff icons in that order, healing
    /// and anima items, the shield, the mirror, the head, and three raw materials that have no use.
    /// </summary>
    [Fact]
    public void UsingItemsGivesTheirEffects()
    {
        StartGame();
        Give(I(T.DamagePotion), I(T.ThornPotion), I(T.LifeStealPotion), I(T.MovementPotion), I(T.Healthpot), I(T.Cookedmeat),
            I(T.ShieldPotion), I(T.Mirror), I(T.AnimaCrystal), I(T.AnimaPile), I(T.Stone), I(T.Wood), I(T.BlueHerb), new Head(2, 20, -1));
        Tap(KeyCode.Tab);
        // Leaves health at 20/100, so the healing items have something to restore.
        Stats.takeDamage(80, 0);
        for (int i = 0; i < 14; i++) Use(Slot(i));

        Assert.Equal(new[] { "DamageBuff", "ThornBuff", "LifestealBuff", "MovementspeedBuff" },
            Engine.Objects().Where(g => g.name == "Buff(Clone)").Select(g => g.GetComponent<Image>().sprite.name));
        // Damage 20 is the starting 10 doubled by the damage buff.
        Assert.Equal((20, "95/100", "110"), (Stats.GetProgress().Damage, Text("HealthText"), Text("AnimaText"))); // 20 + 50 + 25 health
        Assert.Contains("Cleansed!", Texts("Feedback(Clone)"));
        // Used from an inventory slot, the head is put on in equipment slot 0.
        Assert.Equal(T.Head, Inv.ListOfEquipment[0].itemType);
        Assert.Equal(new[] { T.Stone, T.Wood, T.BlueHerb }, Inv.slots.Where(s => s != null).Select(s => s.itemType)); // raw materials stay

        Stats.takeDamage(40, 0); // the shield (half the max health, 3 s) takes it
        Assert.Equal("95/100", Text("HealthText"));
        // After the shield's 3 s, the next hit falls on health in full: 95 - 10 = 85.
        Engine.Run(3.1f);
        Stats.takeDamage(10, 0);
        Assert.Equal("85/100", Text("HealthText"));
    }

    /// <summary>
    /// Using these items creates or unlocks something else: the bag and the stash add items, the
    /// recipe shows its text, the hammer repairs crafting and the potion of changing rerolls
    /// portals.
    /// </summary>
    [Fact]
    public void UsingSpecialItemsHandsThemOn()
    {
        StartGame();
        // A fixed seed makes the bag and stash rolls the same on every run, so the exact counts
        // below hold.
        UnityEngine.Random.InitState(9);
        Give(I(T.Lootbag, 1), I(T.PotionStash, 4), new Recipe("Cooked meat", new List<Item> { I(T.Rawmeat), I(T.Wood), I(T.Cookedmeat) }),
            I(T.CraftingTableRepairHammer), I(T.PotionOfChanging), I(T.PotionOfChanging));
        Tap(KeyCode.Tab);
        Use(Slot(0)); // one piece of equipment and one collectable, picked up at once
        // Six items given, the bag leaves and two items arrive: 6 - 1 + 2 = 7.
        Assert.Equal(7, Count);
        // A positive Availability marks the equipment piece among the new items.
        Assert.Contains(Inv.slots, s => s != null && s.Availability > 0);
        Use(Slot(1)); // four potions
        // The stash leaves and four potions arrive: 7 - 1 + 4 = 10.
        Assert.Equal(10, Count);

        Use(Slot(2));
        // Every ingredient but the last is joined by +, and the last one follows = as the result.
        Assert.Equal("Cooked meat\nRawmeat + Wood = Cooked meat", Text("RecipeText"));
        // The constructor refuses a single-item recipe with exactly this message.
        Assert.Equal("The Recipe HAS to contain at least 2 Items!", Assert.Throws<Exception>(() => new Recipe("Wood", new List<Item> { I(T.Wood) })).Message);
        Assert.False(Find("RecipesHolder").activeSelf);
        // The repair hammer opens the recipe list and clears the broken crafting sign.
        Use(Slot(3));
        Assert.True(Find("RecipesHolder").activeSelf);
        Assert.False(Find("CraftingBroken").activeSelf);

        Use(Slot(4)); // no level cleared: nothing to reroll
        Assert.Equal(0, Portals);
        Find("DungeonLevelManager").GetComponent<ChangeDungeonLvlManager>().CanChangeDungeon(false); // a cleared level
        // References to the old portals are kept so the reroll can be checked; a destroyed Unity
        // object compares equal to null.
        var portals = Engine.Objects().Where(g => g.name.StartsWith("AfterPortal")).ToList();
        Use(Slot(5));
        Assert.All(portals, p => Assert.True(p == null));
        // Three new portal clones; each of the four uses since the stash removed an item: 10 - 4 =
        // 6.
        Assert.Equal((3, 6), (Portals, Count));

        // From the personal chest: the item leaves the chest; equipment is not put on from there
        Chest(I(T.AnimaCrystal), new Head(1, 0, -1));
        Tap(KeyCode.Tab);
        OpenChest();
        Use(ChestSlot(0));
        Use(ChestSlot(1));
        // Anima 10 comes from the crystal used in the chest; the head stays in chest slot 1 and
        // equipment slot 0 stays empty.
        Assert.Equal(("10", null, T.Head, null), (Text("AnimaText"), InChest(0), InChest(1).itemType, Inv.ListOfEquipment[0]));
    }

    /// <summary>
    /// Near a world item its description shows the rarity and name; walking onto it moves it into
    /// the inventory unless the inventory is full.
    /// </summary>
    [Fact]
    public void PickingUpItems()
    {
        StartGame();
        ItemWorldManager.Instance.SpawnItemWorld(new Weapon(2, 20, 2, 3), new Vector3(1.5f, -2));
        // One frame is stepped so the description appears before its texts are read.
        Engine.Step();
        Assert.Equal(("Epic", "Sword"), (Text("ItemRarity"), Text("ItemName")));
        Goto("ItemWorld(Clone)");
        Engine.Step();
        // It lands in slot 0 because the inventory was empty.
        Assert.Equal("Sword", Inv.slots[0].GetName());
        Assert.False(Shown("ItemWorld(Clone)") || Shown("ItemDesc(Clone)"));

        // No rarity: no rarity label. A full inventory: the item stays
        GameManager.instance.Player.position = Vector3.zero;
        while (!Inv.isFull()) Give(I(T.Stone));
        ItemWorldManager.Instance.SpawnItemWorld(I(T.Healthpot), new Vector3(1.5f, -2));
        Engine.Step();
        // An item without a rarity hides the ItemRarity label instead of showing it empty.
        Assert.Equal(("Health Potion", false), (Text("ItemName"), Shown("ItemRarity")));
        Goto("ItemWorld(Clone)");
        Engine.Step();
        Assert.Contains("Inventory full!", Texts("Feedback(Clone)"));
        Assert.True(Shown("ItemWorld(Clone)") && Shown("ItemDesc(Clone)"));
        // Every slot holds stone at this point, so s is never null here.
        Assert.DoesNotContain(Inv.slots, s => s.itemType == T.Healthpot);
    }

    /// <summary>
    /// Dropping an inventory slot on a shortcut slot binds it; the number key then uses the item,
    /// and the icons follow the item count.
    /// </summary>
    [Fact]
    public void ShortCutsUseTheirItem()
    {
        StartGame();
        Give(I(T.AnimaCrystal), I(T.AnimaCrystal), new Head(1, 0, -1));
        Tap(KeyCode.Tab);
        Engine.Drop(Slot(0), Find("ShortCutSlot1"));
        // Slot 2 holds the head, the third item given.
        Engine.Drop(Slot(2), Find("ShortCutSlot2"));
        Assert.Equal(("AnimaCrystal", "AnimaCrystal", true), (Icon("ShortCutSlot1Icon").sprite.name, Icon("ShortCut1").sprite.name, Icon("ShortCut1").enabled));

        Tap(KeyCode.Alpha1);
        Assert.Equal(("10", true), (Text("AnimaText"), Icon("ShortCut1").enabled)); // one crystal left
        Tap(KeyCode.Alpha1);
        // With the second crystal, anima is 10 + 10 = 20, and only the head is left.
        Assert.Equal(("20", 1), (Text("AnimaText"), Count));
        Assert.Equal((false, false, null), (Icon("ShortCut1").enabled, Icon("ShortCutSlot1Icon").enabled, Icon("ShortCut1").sprite));
        Tap(KeyCode.Alpha1);
        // A press on the emptied shortcut changes nothing.
        Assert.Equal("20", Text("AnimaText"));

        // Equipment: the key puts it on, then takes it off; the image stays meanwhile
        Tap(KeyCode.Alpha2);
        Assert.Equal((T.Head, "HeadSprite"), (Inv.ListOfEquipment[0].itemType, Icon("ShortCut2").sprite.name));
        Tap(KeyCode.Alpha2);
        // Taken off, the head goes back to the inventory as its only item.
        Assert.Equal((null, T.Head, true), (Inv.ListOfEquipment[0], Inv.slots.Single(s => s != null).itemType, Icon("ShortCut2").enabled));
    }

    /// <summary>
    /// Worn equipment adds its bonus stats: luck, crit and double shot stop at 100, and the attack
    /// speed modifier stops at 1.
    /// </summary>
    [Fact]
    public void EquipmentAddsItsBonusStats()
    {
        StartGame();
        var rolled = Enumerable.Range(0, 400).Select(_ => new ItemExtraStat(4, 10).getStatsString()).ToList(); // every stat can be rolled
        Assert.Contains(rolled, r => r.EndsWith(" LifeSteal"));
        Assert.Contains(rolled, r => r.EndsWith(" ThornStat"));
        Stats.ChangeLuckPercent(95); // near the caps, as upgrades would bring them
        Stats.ChangeCritPercent(98);
        Stats.ChangeDoubleShot(99);
        Stats.ChangeAttackSpeedMod(97);
        var head = new Head(1, 0, -1);
        var extra = head.extraStat; // rarity -1: none rolled
        (extra.BonusHp, extra.BonusDmg, extra.BonusLuck, extra.BonusCrit, extra.BonusDoubleShot, extra.BonusAttackSpeed) = (5, 3, 10, 10, 10, 10);
        Give(head);
        Tap(KeyCode.Tab);
        Use(Slot(0));
        // Health 100 + 5 = 105 and damage 10 + 3 = 13; luck 95 + 10, crit 98 + 10 and double shot
        // 99 + 10 all show 100.
        Assert.Equal(("105/105", 13, 100, 100f, 100f), (Text("HealthText"), Stats.GetProgress().Damage, Stats.getLuck(), Stats.getCrit(), Stats.getDoubleShotPercent()));
        // A float, so it is compared to 3 decimal places.
        Assert.Equal(1f, Stats.getAttackSpeedMod(), 3);

        Use(Find("HeadSlot")); // taken off
        // Each stat is back to its value from before, not the capped value minus the bonus: luck
        // is 95, not 100 - 10 = 90.
        Assert.Equal(("100/100", 10, 95, 98f, 99f), (Text("HealthText"), Stats.GetProgress().Damage, Stats.getLuck(), Stats.getCrit(), Stats.getDoubleShotPercent()));
        Assert.Equal(0.97f, Stats.getAttackSpeedMod(), 3);

        (extra.BonusLuck, extra.BonusCrit, extra.BonusDoubleShot, extra.BonusAttackSpeed) = (3, 1, 1, 2); // under the caps alone, not together
        // A chest plate joins the head with smaller bonuses, so the caps are passed only when both
        // are worn.
        var chest = new ChestPlate(1, 0, -1);
        (chest.extraStat.BonusLuck, chest.extraStat.BonusCrit, chest.extraStat.BonusDoubleShot, chest.extraStat.BonusAttackSpeed) = (3, 2, 2, 2);
        Give(chest);
        Use(Slot(0));
        // The removed head went back to slot 0 and the chest plate sits in slot 1.
        Use(Slot(1));
        // With both worn, luck 95 + 3 + 3 = 101, crit 98 + 1 + 2 = 101 and double shot 99 + 1 + 2
        // = 102 each show 100.
        Assert.Equal((100, 100f, 100f), (Stats.getLuck(), Stats.getCrit(), Stats.getDoubleShotPercent()));
        Assert.Equal(1f, Stats.getAttackSpeedMod(), 3);
    }

    /// <summary>
    /// A drop moves an item between inventory, chest and equipment slots and empties its source; a
    /// refused drop leaves both sides as they were.
    /// </summary>
    [Fact]
    public void DraggedItemsLeaveTheirContainer()
    {
        StartGame();
        Give(I(T.Stone), I(T.Wood));
        Chest(I(T.Mirror), new Head(1, 0, -1));
        OpenChest();
        // Stone moves from inventory slot 0 to the empty chest slot 2.
        Engine.Drop(Slot(0), ChestSlot(2));
        Assert.Equal((null, T.Stone), (Inv.slots[0], InChest(2).itemType));
        Engine.Drop(ChestSlot(0), Slot(5));
        Assert.Equal((null, T.Mirror), (InChest(0), Inv.slots[5].itemType));
        Engine.Drop(ChestSlot(1), Find("HeadSlot"));
        Assert.Equal((null, T.Head), (InChest(1), Inv.ListOfEquipment[0].itemType));
        Engine.Drop(Find("HeadSlot"), Slot(0));
        Assert.Equal((null, T.Head), (Inv.ListOfEquipment[0], Inv.slots[0].itemType));

        // Refused: an occupied chest slot, an equipment slot of another kind
        Engine.Drop(Slot(1), ChestSlot(2));
        // Wood is not a head piece, so the head slot refuses it.
        Engine.Drop(Slot(1), Find("HeadSlot"));
        Assert.Equal((T.Wood, T.Stone, null), (Inv.slots[1].itemType, InChest(2).itemType, Inv.ListOfEquipment[0]));

        // The Game scene loaded again (as after a class change): items leave the new scene's containers
        Restart();
        // Inv is looked up on each call, so the helpers work on the reloaded scene.
        StartGame();
        Give(I(T.Stone));
        OpenChest();
        Engine.Drop(Slot(0), ChestSlot(0));
        Engine.Drop(ChestSlot(0), Slot(3));
        Assert.Equal((null, null, T.Stone), (InChest(0), Inv.slots[0], Inv.slots[3].itemType));
        Assert.Empty(Problems);
    }

    /// <summary>
    /// A tool harvests only its own kind of resource and shows ! for each hit; once broken, the
    /// resource yields its item.
    /// </summary>
    [Fact]
    public void ToolsCollectResources()
    {
        StartGame();
        Give(new Weapon(1, 0, 9, 0), new Weapon(1, 0, 10, 0));
        string Sprite(string name) => Find(name).GetComponent<SpriteRenderer>().sprite.name;
        string[] Hit(int times = 1) // at the player's feet, where the resource is
        {
            // Null if times is 0; otherwise the feedback seen right after the last hit.
            string[] feedback = null;
            // Each hit holds the mouse for 0.4 s, and the loop's increment then waits 1.7 s,
            // including after the last hit.
            for (int i = 0; i < times; i++, Engine.Run(1.7f))
            {
                Engine.SetMouse(GameManager.instance.Player.position);
                Engine.Press(KeyCode.Mouse0);
                Engine.Run(0.4f);
                Engine.Release(KeyCode.Mouse0);
                feedback = Texts("Feedback(Clone)");
            }
            return feedback;
        }

        Tap(KeyCode.Tab);
        Use(Slot(0)); // the pickaxe
        Tap(KeyCode.Tab);
        Goto("TreeResource"); // another kind of resource: nothing
        Assert.Equal((0, "Tree2"), (Hit().Length, Sprite("TreeResource")));
        Goto("StoneResource");
        var stone = Find("StoneResource");
        Assert.Equal(new[] { "!" }, Hit());
        // That makes four hits so far; they bring the stone down to its Stone0 sprite.
        Hit(3);
        Assert.Equal("Stone0", Sprite("StoneResource"));
        // Two more hits break the stone on the sixth hit and give one stone.
        Assert.Equal(new[] { "+1 Stone" }, Hit(2));
        Assert.Contains(Inv.slots, s => s?.itemType == T.Stone);
        Engine.Run(3.5f);
        // 3.5 s later the broken stone object is gone, which Unity reports as null.
        Assert.True(stone == null);

        Tap(KeyCode.Tab); // the axe: two hits, then five seconds without one restore the tree
        Use(Slot(1));
        Tap(KeyCode.Tab);
        Goto("TreeResource");
        Hit(2);
        // Two axe hits show the Tree1 sprite.
        Assert.Equal("Tree1", Sprite("TreeResource"));
        Engine.Run(3.3f);
        // 1.7 s left from Hit plus 3.3 s makes five seconds without a hit, so the tree is back to
        // Tree2.
        Assert.Equal(("Tree2", "!"), (Sprite("TreeResource"), Texts("Feedback(Clone)").Single()));

        while (!Inv.isFull()) Give(I(T.Stone)); // a full inventory: the wood goes into the world
        // Six hits fell the tree; with no free slot, the wood appears as an ItemWorld.
        Hit(6);
        Assert.Equal("Wood", Find("ItemWorld(Clone)").GetComponent<ItemWorld>().getName());
        // All slots hold stone, so s is never null.
        Assert.DoesNotContain(Inv.slots, s => s.itemType == T.Wood);
        Assert.Empty(Problems);
    }
}
