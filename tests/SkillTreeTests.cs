/*
 * Drives the skill-tree screen through the input and UI helpers of GameTest and checks its rules:
 * spending skill points, the stats written to the save, setting abilities on key slots, cooldown
 * counting and potion buffs. Each test starts a game with a class and walks to the skill-tree NPC
 * through OpenTree. It then clicks buttons by name and reads their texts back. Key, PopUp and
 * OpenTree step or run the engine after acting, so each assertion sees the UI after it has
 * updated.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTreeTests : GameTest
{
    /// <summary>
    /// Passes the button's name as the assertion message, so a failed click reports which button
    /// could not be clicked.
    /// </summary>
    static void Click(string name) { Assert.True(Engine.Click(Find(name)), name); }
    /// <summary>
    /// The two steps after the tap let callers assert on the key's effect straight away.
    /// </summary>
    static void Key(KeyCode key) { Engine.Tap(key); Engine.Step(); Engine.Step(); }

    // Walks into the skill-tree NPC and presses E
    static void OpenTree()
    {
        // The player is moved onto the NPC rather than walked there. The prompt must show after
        // one step, and only then does E open the tree.
        GameManager.instance.Player.position = Find("SkillTreeNpc").transform.position;
        Engine.Step();
        Assert.True(Shown("SkillTreePrompt"));
        Key(KeyCode.E);
        Assert.True(Shown("SkillTreeUi"));
    }

    // The pop-up a click on a skill button gives (each shows 2 s)
    static string PopUp(string button)
    {
        // The text is read one step after the click, inside the 2 s the pop-up shows. Running 2.1
        // s afterwards lets it end, so the next PopUp starts with none shown.
        Click(button);
        Engine.Step();
        string text = Text("PopUpText");
        Engine.Run(2.1f);
        return text;
    }

    /// <summary>
    /// Saves, then takes the integer between &lt;field&gt; and the next &lt; from the DataToSave
    /// file, allowing a leading minus. If the field is absent, the group's value is empty and
    /// int.Parse throws.
    /// </summary>
    int Saved(string field)
    {
        SaveLoadManager.Instance.SaveGame();
        return int.Parse(Regex.Match(File.ReadAllText(SaveFile("DataToSave")), "<" + field + ">(-?\\d+)<").Groups[1].Value);
    }

    [Fact]
    public void SkillTreeUpgradesByItsRules()
    {
        StartGame("Rogue");
        OpenTree();
        Assert.Equal("SKILL TREE", Text("UiTitle"));
        // getShootLock reads false while the tree holds the player and true again once Escape
        // closes it.
        Assert.False(GameManager.instance.getShootLock());
        Engine.Run(5.1f); // the panel first, the pop-ups after it

        // With no points the first skill refuses, and its counter stays 0/4.
        Assert.Equal("Not enough skill points!", PopUp("SkillButton0"));
        Assert.Equal("0/4", Text("SkillButton0Text"));

        // 25 * 14 * 15 = 5250 exp. The level and point count in the comment give one point per
        // level above 1.
        Stats.ChangeExp(25 * 14 * 15); // level 15: 14 skill points
        Assert.Equal("14", Text("SkillPointsText"));
        // SkillButton1 is not open yet, and the refusal costs nothing, as the unchanged 14 shows.
        Assert.Equal("Not available!", PopUp("SkillButton1"));
        Assert.Equal("14", Text("SkillPointsText"));
        // Four clicks at one point each fill skill 0 to its 4/4 cap, leaving 10. The fifth press
        // only brings the max pop-up.
        for (int i = 0; i < 4; i++) Click("SkillButton0");
        Assert.Equal("4/4", Text("SkillButton0Text"));
        Assert.Equal("Max upgrade reached!", PopUp("SkillButton0"));
        Assert.Equal("10", Text("SkillPointsText"));
        // Buying skill 0 creates the entry used to set its ability on a key.
        Assert.True(Shown("SingleSkillSetUi(Clone)"));

        // the nine passives, each once, in the order the tree opens them
        foreach (int b in new[] { 1, 2, 3, 4, 5, 7, 8, 9, 10, 14 }) Click("SkillButton" + b);
        Assert.Equal("1/6", Text("SkillButton1Text"));
        Assert.Equal("1/50", Text("SkillButton14Text"));
        Assert.Equal("0", Text("SkillPointsText"));
        // Each value comes from a fresh save, so these check the stats the upgrades wrote and not
        // only the UI.
        Assert.Equal(20, Saved("PlayerDmg"));
        Assert.Equal(10, Saved("PlayerAbilityPower"));
        Assert.Equal(2, Saved("PlayerExpMod"));
        Assert.Equal(2, Saved("PlayerGoldMod"));
        Assert.Equal(10, Saved("PlayerLuck"));
        Assert.Equal(24, Saved("PlayerDefense"));
        Assert.Equal(150, Saved("PlayerMaxHealth"));
        Assert.Equal(3, Saved("PlayerAnimaMod"));
        Assert.Equal(50, Saved("PlayerPetDamage"));

        Engine.PointerEnter(Find("SkillButton1"));
        // Hovering a skill fills the tooltip body with its bonus. After the exit, one step is
        // needed before the tooltip is hidden.
        Assert.Contains("Damage: + 10", Text("ToolTipBody"));
        Engine.PointerExit(Find("SkillButton1"));
        Engine.Step();
        Assert.False(Shown("ToolTipBody"));

        // Escape closes the tree, unlocks the player and opens no options
        Key(KeyCode.Escape);
        Assert.False(Shown("SkillTreeUi"));
        Assert.False(Shown("OptionsUi"));
        // With the tree closed the shoot lock reads true again.
        Assert.True(GameManager.instance.getShootLock());
        Assert.Empty(Problems);
    }

    [Fact]
    public void AbilitiesAreSetAndFiredForEachClass()
    {
        // Per class: the expected slot icon name without its Icon suffix, and an object name that
        // Shown must report once the ability fires. The names are passed to Shown as they stand.
        var classes = new[] { ("Rogue", "Dash", "*spinningShuriken"), ("Tank", "ShieldUp", "TankShield(Clone)"),
            ("Paladin", "HolyShield", "*HolyStone"), ("Thorn", "ThornStack", "Buff(Clone)") };
        // Class i is set on the i-th key, so its icon and cooldown are read from slot i: Rogue Q,
        // Tank Space, Paladin X, Thorn R.
        string[] keys = { "Q", "Space", "X", "R" };
        KeyCode[] codes = { KeyCode.Q, KeyCode.Space, KeyCode.X, KeyCode.R };
        for (int i = 0; i < 4; i++)
        {
            var (cls, icon, fired) = classes[i];
            // Restart before each class, so every pass begins from a new game.
            Restart();
            StartGame(cls);
            // 50 exp gives the one point skill 0 needs here.
            Stats.ChangeExp(50);
            OpenTree();
            Click("SkillButton0");
            Click("SingleSkillSetUi(Clone)");
            // With no slot set yet, the remove button is hidden.
            Assert.False(Shown("RemoveAbilityButton"));
            Click("SetAbility" + keys[i]);
            Assert.False(Shown("SetAbilityPanel"));
            Key(KeyCode.Escape);

            string slot = "AbilitySlot" + i;
            Assert.Equal(icon + "Icon", Find(slot + "Icon").GetComponent<Image>().sprite.name);
            // Setting the ability starts its cooldown. The shown number must drop by exactly one
            // after a second.
            int cooldown = int.Parse(Text(slot + "Cooldown"));
            Engine.Run(1);
            Assert.Equal((cooldown - 1).ToString(), Text(slot + "Cooldown"));
            Key(codes[i]);
            Engine.Run(0.3f);
            Assert.False(Shown(fired), cls); // still on cooldown
            // About 1.3 s have already passed, so running the full cooldown again ends it. The
            // counter hides when done.
            Engine.Run(cooldown);
            Assert.False(Shown(slot + "Cooldown"));
            Key(codes[i]);
            Engine.Run(0.3f);
            Assert.True(Shown(fired), cls);
            // Firing restarts the counter at the full cooldown.
            Assert.Equal(cooldown.ToString(), Text(slot + "Cooldown"));
            Assert.Empty(Problems);
        }
    }

    [Fact]
    public void AbilitySlotPausesMovesUpgradesAndRemoves()
    {
        StartGame("Rogue");
        // 150 exp covers both purchases of skill 0 in this test.
        Stats.ChangeExp(150);
        OpenTree();
        Click("SkillButton0");
        Click("SingleSkillSetUi(Clone)");
        Click("SetAbilityQ");
        Click("SingleSkillSetUi(Clone)"); // set again elsewhere: the Q slot empties
        Assert.True(Shown("RemoveAbilityButton"));
        Click("SetAbilityX");
        Assert.False(Shown("AbilitySlot0"));
        // Rogue's first ability, set on X, shows a 5 s cooldown.
        Assert.Equal("5", Text("AbilitySlot2Cooldown"));

        Click("SkillButton0"); // an upgrade: one second less, counted anew
        Assert.Equal("4", Text("AbilitySlot2Cooldown"));
        // Running 4.1 s counts the 4 down. The hidden counter means the ability is ready.
        Engine.Run(4.1f);
        Assert.False(Shown("AbilitySlot2Cooldown"));
        Key(KeyCode.X); // not while the tree holds the player
        // Still hidden: the press was ignored and started no cooldown.
        Assert.False(Shown("AbilitySlot2Cooldown"));

        Key(KeyCode.Escape);
        Key(KeyCode.X);
        // With the tree closed, X fires and the counter restarts at the upgraded 4.
        Assert.Equal("4", Text("AbilitySlot2Cooldown"));
        Key(KeyCode.Escape); // options mode: the count waits
        Assert.True(Shown("OptionsUi"));
        Engine.Run(3);
        // Three seconds in options leave it at 4. One second after leaving, it reads 3.
        Assert.Equal("4", Text("AbilitySlot2Cooldown"));
        Key(KeyCode.Escape);
        Engine.Run(1);
        Assert.Equal("3", Text("AbilitySlot2Cooldown"));

        OpenTree();
        Click("SingleSkillSetUi(Clone)");
        Click("RemoveAbilityButton");
        // Removing clears the slot itself, not just its key.
        Assert.False(Shown("AbilitySlot2"));
        Key(KeyCode.Escape);
        // Five seconds is past any cooldown, so an unmoved player after X comes from the removal
        // alone.
        Engine.Run(5);
        Vector3 at = GameManager.instance.Player.position;
        Key(KeyCode.X);
        Engine.Run(0.3f);
        Assert.Equal(at, GameManager.instance.Player.position);
    }

    [Fact]
    public void BuffsChangeTheirStatAndCountDown()
    {
        // A fixed seed makes Unity's random draws repeat on every run.
        UnityEngine.Random.InitState(1);
        StartGame("Rogue");
        var inventory = GameManager.instance.Player.GetComponent<PlayerInventory>();
        // Tab opens the inventory so slot 0 can be hovered.
        Key(KeyCode.Tab);
        // Adds the potion and right-clicks slot 0 while hovering it. This counts on the new item
        // landing in slot 0, which holds because each earlier potion is drunk at once.
        void Drink(Item.Itemtype potion)
        {
            inventory.AddItem(new Item { itemType = potion });
            Engine.PointerEnter(Find("InventorySlot0"));
            Key(KeyCode.Mouse1);
            Engine.PointerExit(Find("InventorySlot0"));
        }
        Drink(Item.Itemtype.DamagePotion);
        Assert.Equal("DamageBuff", Find("Buff(Clone)").GetComponent<Image>().sprite.name);
        // The base damage of 10, seen again at the end, plus this potion's 10 gives 20.
        Assert.Equal(20, Stats.getDmg());
        Drink(Item.Itemtype.MovementPotion);
        Assert.Equal(0.8f, Stats.getMovementSpeed(), 3);

        Engine.PointerEnter(Find("Buff(Clone)"));
        Engine.Run(1);
        // The tooltip counts from 30: one second run, 29 left.
        Assert.StartsWith("Remaining: 29s", Text("ToolTipBody"));
        Key(KeyCode.Escape); // options mode: the buffs wait
        Engine.Run(3);
        Key(KeyCode.Escape);
        Engine.Run(0.9f);
        // The 3 s in options do not count. Only 1 + 0.9 running seconds have passed, so it reads
        // 28.
        Assert.StartsWith("Remaining: 28s", Text("ToolTipBody"));

        Engine.Run(10);
        Drink(Item.Itemtype.DamagePotion); // gives 20 on top
        Assert.Equal(40, Stats.getDmg());
        // This brings about 37 running seconds since the first two potions, past their 30 s. The
        // second damage potion, drunk near 12 s, still runs.
        Engine.Run(25);
        Assert.Equal(30, Stats.getDmg()); // the first ends and takes back its 10
        // Movement falls back to its base of 0.7 as its potion ends along with the first damage
        // potion.
        Assert.Equal(0.7f, Stats.getMovementSpeed(), 3);
        // About 44 s in all ends the second damage potion too. Damage returns to 10 and no buff
        // icon is left.
        Engine.Run(7);
        Assert.Equal(10, Stats.getDmg());
        Assert.False(Shown("Buff(Clone)"));
        Assert.Empty(Problems);
    }
}
