/*
 * The tests act through player moves, key presses and clicks. The static helpers re-read the live
 * QuestsTable and inventory on each use, so assertions see the current state. Goto and Away step
 * once after moving, so proximity prompts update. StartFromSave lets a test begin from an edited
 * copy of a new game's save. Handlers added to QuestsManager.completedQuest and
 * UpgradeSlot.Upgraded are removed at the end of their tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Type = Item.Itemtype;

// The town's quest table, quests, tables, upgrade slots and crafting table.
public class TownTests : GameTest
{
    static PlayerInventory Inventory => GameManager.instance.Player.GetComponent<PlayerInventory>();
    static void Key(KeyCode key) { Engine.Tap(key); Engine.Step(); Engine.Step(); }
    static void Goto(string name) { GameManager.instance.Player.position = Find(name).transform.position; Engine.Step(); }
    static void Open(string table) { Goto(table); Key(KeyCode.E); }
    /// <summary>
    /// The origin serves these tests as a spot out of reach of every table and slot.
    /// </summary>
    static void Away() { GameManager.instance.Player.position = Vector3.zero; Engine.Step(); }
    /// <summary>
    /// Empty entries of the quest array are skipped, so Table lists only filled rows in array
    /// order.
    /// </summary>
    static IEnumerable<UiTableQuest> Quests => Object.FindObjectOfType<QuestsTable>().Quest.Where(q => q != null);
    static string[] Table => Quests.Select(q => q.thisQuest.QuestName).ToArray();
    static UiTableQuest Ui(string quest) => Quests.First(q => q.thisQuest.QuestName == quest);
    static bool Can(string quest) => Ui(quest).thisQuest.checkIfCanComplete(true);
    /// <summary>
    /// A marker is a named child of the quest's row, read by its own activeSelf.
    /// </summary>
    static bool Marked(string quest, string marker) => Ui(quest).transform.Find(marker).gameObject.activeSelf;
    /// <summary>
    /// Counts inventory slots holding the type; empty slots are skipped.
    /// </summary>
    static int Count(Type type) => Inventory.slots.Count(item => item != null && item.itemType == type);
    static void Give(Type type, int count) { for (int i = 0; i < count; i++) Inventory.AddItem(new Item { itemType = type }); }
    // Mouse0 held at the town's stones in turn, six hits each, until the inventory holds that many stones
    static void Mine(int stones)
    {
        var resources = Engine.Objects().Where(g => g.name == "StoneResource").ToArray();
        Engine.Press(KeyCode.Mouse0);
        // Moves to the next stone after each 13 s until enough are held. The town must have enough
        // stones, as i runs past no bound check.
        for (int i = 0; Count(Type.Stone) < stones; i++)
        {
            GameManager.instance.Player.position = resources[i].transform.position;
            Engine.SetMouse(resources[i].transform.position);
            Engine.Run(13f);
        }
        Engine.Release(KeyCode.Mouse0);
    }
    /// <summary>
    /// Selects the row, presses complete and steps once. An unfinished quest stays on the table, as
    /// the Meet Iwan check shows.
    /// </summary>
    static void Complete(string quest) { Engine.Click(Ui(quest).gameObject); Engine.Click(Find("CompleteQuestButton")); Engine.Step(); }

    // An earlier session's save: this game's own, changed, then the game started on it.
    void StartFromSave(Action<DataToLoadSave> change)
    {
        StartGame();
        // The first start's save supplies a complete DataToLoadSave, so change only edits what a
        // test needs.
        SaveLoadManager.Instance.SaveGame();
        DataToLoadSave data = ReadSave();
        change(data);
        WriteSave(data);
        Restart();
        StartGame();
    }

    // Near the table E opens its ui and locks shooting; E, Tab and Escape close it, and so does walking away.
    static void OpensAndCloses(string table, string prompt, string ui)
    {
        Goto(table);
        Assert.True(Shown(prompt));
        foreach (var key in new[] { KeyCode.E, KeyCode.Tab, KeyCode.Escape })
        {
            Key(KeyCode.E);
            // Opening hides the prompt and turns the shoot lock off.
            Assert.True(Shown(ui) && !Shown(prompt) && !GameManager.instance.getShootLock());
            Key(key);
            Assert.True(!Shown(ui) && Shown(prompt));
            if (key != KeyCode.E) Key(key); // closes the inventory / options the key opened too
        }
        Key(KeyCode.E);
        // Walking off with the UI open closes it and turns the shoot lock back on.
        Away();
        Assert.False(Shown(ui) || Shown(prompt));
        Assert.True(GameManager.instance.getShootLock());
    }

    [Fact]
    public void QuestTableShowsSelectsAndCompletesQuests()
    {
        StartGame();
        int completed = 0;
        // The counter is removed at the end, so it does not outlive this test.
        QuestsManager.OnQuestComplete count = () => completed++;
        QuestsManager.completedQuest += count;
        OpensAndCloses("QuestsTable", "PressEQuestTable", "QuestsTableUi");
        Assert.Equal("Press E To open Mission Table", Text("PressEQuestTableText"));
        Assert.Equal(new[] { "Into the dark side", "Meet Iwan", "Visit Eestab", "A fresh start" }, Table);
        Assert.False(Shown("NoQuestsText"));

        Open("QuestsTable");
        Engine.Click(Ui("Visit Eestab").gameObject);
        // The later click wins: only Meet Iwan is chosen and shown as the player's quest.
        Engine.Click(Ui("Meet Iwan").gameObject);
        Engine.Step();
        Assert.True(Marked("Meet Iwan", "QuestChosen") && !Marked("Visit Eestab", "QuestChosen"));
        Assert.Equal("Meet Iwan", Text("PlayerQuestName"));
        Engine.Click(Find("CompleteQuestButton")); // not talked to Iwan yet: nothing happens
        Engine.Step();
        Assert.Equal(4, Table.Length);
        Assert.False(Shown("QuestCanCompleteMarker") || Marked("Meet Iwan", "QuestCanComplete") || Shown("QuestComplete(Clone)"));

        // Visiting both NPCs fulfils Meet Iwan and Visit Eestab, but not A fresh start.
        Goto("Iwan");
        Goto("Eestab");
        Open("QuestsTable");
        Assert.True(Shown("QuestCanCompleteMarker") && Marked("Meet Iwan", "QuestCanComplete") && Marked("Visit Eestab", "QuestCanComplete"));
        Assert.False(Marked("A fresh start", "QuestCanComplete"));
        // Completing removes each quest, raises the event once for each, gives the hammer and a
        // recipe between them, and clears the player's chosen quest.
        Complete("Meet Iwan");
        Complete("Visit Eestab");
        Assert.Equal(new[] { "Into the dark side", "A fresh start" }, Table);
        Assert.Equal(2, completed);
        Assert.True(Count(Type.CraftingTableRepairHammer) == 1 && Count(Type.Recipe) == 1);
        Assert.False(Shown("PlayerQuestName"));

        // The second pop-up waits for the first one's 5 s.
        Assert.Single(Engine.Objects(), o => o.name == "QuestComplete(Clone)");
        Assert.Equal("Meet Iwan", Text("QuestCompleteName"));
        Engine.Run(5);
        Assert.Equal("Visit Eestab", Text("QuestCompleteName"));
        Engine.Run(5);
        Assert.False(Shown("QuestComplete(Clone)"));
        Assert.Empty(Problems);
        QuestsManager.completedQuest -= count;
    }

    [Fact]
    public void FirstQuestsLeadIntoTheQuestChain()
    {
        UnityEngine.Random.InitState(13);
        StartGame();
        // Visiting these four places fulfils all the starting quests.
        foreach (var place in new[] { "DungeonPortal", "Iwan", "Eestab", "ResetNpc" }) Goto(place);
        Open("QuestsTable");
        Complete("Into the dark side");
        Complete("Meet Iwan");
        Assert.Equal(new[] { "Visit Eestab", "A fresh start" }, Table); // 1 and 2 make no quest
        Complete("Visit Eestab");
        // Visit Eestab opens Mining for Iwan in its place and gives the pickaxe, axe and hoe.
        Assert.Equal(new[] { "Mining for Iwan", "A fresh start" }, Table);
        Assert.True(Count(Type.Pickaxe) == 1 && Count(Type.Axe) == 1 && Count(Type.Hoe) == 1);

        Key(KeyCode.Tab); // the table closes, the inventory opens: the pickaxe into the hand
        // Finds the pickaxe's slot and right-clicks it while hovered to equip it.
        var pickaxe = Find("InventorySlot" + Inventory.slots.FindIndex(item => item != null && item.itemType == Type.Pickaxe));
        Engine.PointerEnter(pickaxe);
        Key(KeyCode.Mouse1);
        Key(KeyCode.Tab);
        // Nine stones fall short, so completing fails and the quest stays. Ten complete it, taking
        // every stone and giving a second recipe.
        Mine(9);
        Open("QuestsTable");
        Complete("Mining for Iwan");
        Assert.Contains("Mining for Iwan", Table);
        Mine(10);
        Open("QuestsTable");
        Complete("Mining for Iwan");
        Assert.Equal(0, Count(Type.Stone));
        Assert.Equal(2, Count(Type.Recipe));
        Assert.Equal(new[] { "Wood cutting for Iwan", "A fresh start" }, Table);

        // Wood and herbs are added directly, and each quest takes its ten.
        Give(Type.Wood, 10);
        Complete("Wood cutting for Iwan");
        Assert.Equal(new[] { "Collect Herb for Iwan", "A fresh start" }, Table);
        Give(Type.BlueHerb, 10);
        Complete("Collect Herb for Iwan");
        Assert.Equal(0, Count(Type.Wood) + Count(Type.BlueHerb));
        Assert.Equal(new[] { "A fresh start" }, Table); // 6 makes none: the fourth first quest carries the chain to 7

        Complete("A fresh start");
        Assert.Equal("Kill enemies", Table[0]);
        Assert.Empty(Problems);
    }

    [Fact]
    public void KillQuestsCountOnlyWhileActive()
    {
        UnityEngine.Random.InitState(13);
        var none = new List<Item>();
        // The save's quests become an active kill-enemies quest with 13 and an inactive boss quest
        // with 1. The 12 kills below fall short of the 13.
        StartFromSave(d => d.questList = new List<Quest>
            { new KillEnemiesQuest("Kill enemies", "", none, 13) { IsActive = true }, new KillBossesQuest("Kill Bosses", "", none, 1) });
        // 1e6 damage to every enemy health bar, then a step so the deaths register.
        static void KillAll() { foreach (var e in Object.FindObjectsOfType<EnemyHealthBar>()) e.takeDamage(1e6f, 0, null); Engine.Step(); }
        Goto("DungeonPortal");
        // Four levels, each cleared and then left through the next portal.
        for (int level = 1; level < 5; level++)
        {
            KillAll(); // 2 + 3 + 3 + 4 enemies
            if (level == 4) UnityEngine.Random.InitState(2); // a boss that is not the (immortal) skeleton
            Goto("AfterPortalNormal(Clone)");
        }
        // Selecting the boss quest makes it the active one, so the kill-enemies quest stops
        // counting.
        Ui("Kill Bosses").OnClick();
        KillAll();
        Assert.True(Can("Kill Bosses"));
        Assert.False(Can("Kill enemies")); // 12: the boss died while it was not active

        Open("QuestsTable");
        Complete("Kill Bosses");
        Complete("Kill enemies");
        // Completing both leaves a new Kill enemies quest, which one more clearing completes,
        // emptying the table.
        Assert.Equal(new[] { "Kill enemies" }, Table);
        Goto("DungeonPortal");
        KillAll();
        Open("QuestsTable");
        Complete("Kill enemies");
        Assert.Empty(Table);
        Assert.True(Shown("NoQuestsText"));
        Assert.Empty(Problems);
    }

    [Fact]
    public void TableOpensAndCloses() { StartGame(); OpensAndCloses("CraftingTable", "PressECrafting", "CraftingUi"); }

    [Fact]
    public void UpgradeSlotBuysWhileEIsHeld()
    {
        // The save starts with 25 gold and a BuyQuest.
        StartFromSave(d =>
        {
            d.PlayerGold = 25;
            d.questList = new List<Quest> { new BuyQuest("Arm yourself", "", new List<Item>(), 12) };
        });
        var slot = Find("UpgradeSlot1").GetComponent<UpgradeSlot>();
        int upgrades = 0;
        UpgradeSlot.OnUpgrade count = () => upgrades++;
        UpgradeSlot.Upgraded += count;
        // Each hold starts from a fresh approach, then presses the modifier and E together for 1.1
        // s.
        void Hold(KeyCode modifier)
        {
            Away();
            Goto("UpgradeSlot1");
            Engine.Press(modifier);
            Engine.Press(KeyCode.E);
            Engine.Run(1.1f);
            Engine.Release(KeyCode.E);
            Engine.Release(modifier);
            Engine.Step();
        }
        Goto("UpgradeSlot1");
        Assert.Equal("Hold E: ?????", Text("InteractText"));
        Assert.Equal("Hold Ctrl for 100\nHold Shift for 10", Text("ShiftModText"));
        Engine.Press(KeyCode.E);
        Engine.Run(0.5f);
        // Half a second of the hold fills the slider to about half.
        Assert.InRange(GameManager.instance.InteractESlider.fillAmount, 0.4f, 0.6f);
        Engine.Release(KeyCode.E); // released early: nothing bought
        Engine.Run(1);
        // Releasing early resets the fill to 0.
        Assert.Equal(0, GameManager.instance.InteractESlider.fillAmount);
        Assert.Equal(0, upgrades);

        // KeyCode.None as the modifier means plain E, which buys once.
        Hold(KeyCode.None);
        Assert.Equal(1, upgrades);
        Assert.False(Shown("InteractableUi"));
        // Shift buys 10 (1 + 10 = 11) and Ctrl 100 (111). The quest can only complete after the
        // Ctrl purchase.
        Hold(KeyCode.LeftShift);
        Assert.Equal(11, upgrades);
        Assert.False(Can("Arm yourself"));
        Hold(KeyCode.LeftControl);
        Assert.Equal(111, upgrades);
        Assert.True(Can("Arm yourself"));

        // With a price (a shop's slot sets one) 25 gold buy two of ten.
        Engine.SetField(slot, "price", 10);
        Hold(KeyCode.LeftShift);
        Assert.Equal(113, upgrades);
        Assert.Equal("5", Text("GoldText"));

        // Below the slot's level shift buys once; at it shift counts again.
        Engine.SetField(slot, "price", 0);
        // With shiftMod at -2 and level 2 needed, Shift buys once and the text adds the level
        // need. At level 1, Shift buys 10 again.
        Engine.SetField(slot, "shiftMod", -2);
        slot.LvLNeeded = 2;
        Hold(KeyCode.LeftShift);
        Assert.Equal(114, upgrades);
        Assert.Equal("Hold E: ?????\nNeeds LvL 2", Text("InteractText"));
        slot.LvLNeeded = 1;
        Hold(KeyCode.LeftShift);
        Assert.Equal(124, upgrades);
        Assert.Empty(Problems);
        UpgradeSlot.Upgraded -= count;
    }

    [Fact]
    public void CraftingTableIsRepairedLearnsRecipesAndCrafts()
    {
        // The first global recipe's two parts build a Recipe item for slot 1.
        var cookedMeat = CraftingTable.GlobalRecipes[0];
        StartFromSave(d =>
        {
            d.InventorySlots[0] = new Item { itemType = Type.CraftingTableRepairHammer };
            d.InventorySlots[1] = new Recipe(cookedMeat.Item1, cookedMeat.Item2);
        });
        var table = Find("CraftingTable").GetComponent<CraftingTable>();
        // A new table has used no recipe yet.
        Assert.Equal(CraftingTable.GlobalRecipes, table.GetRecipesNotUsed());
        void Use(int slot) { Engine.PointerEnter(Find("InventorySlot" + slot)); Key(KeyCode.Mouse1); Engine.PointerExit(Find("InventorySlot" + slot)); }

        Key(KeyCode.Tab);
        Open("CraftingTable");
        // Until the hammer is used, the table shows broken and no recipes.
        Assert.True(Shown("CraftingBroken") && !Shown("RecipesHolder"));
        Use(0);
        Assert.True(!Shown("CraftingBroken") && Shown("RecipesHolder"));
        // Using the recipe teaches it: its text shows, it leaves the unused list, and both items
        // are consumed.
        Use(1);
        Assert.Equal("Cooked meat\nRawmeat + Wood = Cooked meat", Text("RecipeText"));
        Assert.Equal(CraftingTable.GlobalRecipes.Skip(1), table.GetRecipesNotUsed());
        Assert.Equal(0, Count(Type.CraftingTableRepairHammer) + Count(Type.Recipe));

        Engine.Click(Find("RecipeButton(Clone)"));
        // With empty hands, the first missing ingredient is reported.
        Assert.Equal("Missing Rawmeat!", Text("Feedback(Clone)"));
        Give(Type.Rawmeat, 1);
        Give(Type.Wood, 1);
        Engine.Click(Find("RecipeButton(Clone)"));
        // Crafting uses up one raw meat and one wood and gives one cooked meat.
        Assert.Equal(1, Count(Type.Cookedmeat));
        Assert.Equal(0, Count(Type.Rawmeat) + Count(Type.Wood));
        Assert.Empty(Problems);
    }
}
