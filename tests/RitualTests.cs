using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The big-dungeon ritual: BigDungeonPortal (RitualPortal), BigDungeonManager (RitualArena), BigDungeonEnemy (RitualEnemy).
public class RitualTests : GameTest
{
    // An earlier session's save (as SaveLoadManager writes it): these stats, a RitualKey in slot 0, the whip in hand if asked.
    void Save(int dmg, int gold, int exp, bool whip = false, int lvl = 1, int health = 100)
    {
        // Written before StartGame, because the Game scene reads the save when it loads.
        var data = new DataToLoadSave { PlayerLvL = lvl, PlayerMaxHealth = health, PlayerDmg = dmg, PlayerGold = gold, PlayerExp = exp };
        data.InventorySlots.Add(new Item { itemType = Item.Itemtype.RitualKey });
        // The weapon sits at equipment index 2; indexes 0 and 1 stay empty.
        if (whip) data.Equipment = new List<Item> { null, null, new Weapon(1, 10, 6, 0) };
        WriteSave(data);
    }

    static BigDungeonEnemy Enemy => Find("RitualEnemy").GetComponent<BigDungeonEnemy>();
    static string LootIcon => Find("RitualLootState").GetComponent<Image>().sprite.name;
    static int ItemsNearExit => Engine.Objects().Count(g => g.name == "ItemWorld(Clone)" && g.activeInHierarchy
        && Vector3.Distance(g.transform.position, Find("RitualExitPoint").transform.position) < 0.6f);

    static bool Feedback(string text) =>
        Engine.Objects().Any(g => g.name == "Feedback(Clone)" && g.GetComponent<TMP_Text>().text == text);

    // Walks left from the start (0,0) to the RitualPortal (-2.6,0) until the touch shows
    static void WalkToPortal(System.Func<bool> touched)
    {
        Engine.Press(KeyCode.A);
        // At most 200 frames; the walk stops at the first frame the touch shows.
        for (int i = 0; i < 200 && !touched(); i++) Engine.Step();
        Engine.Release(KeyCode.A);
    }

    void Enter()
    {
        Player.position = Find("RitualPortal").transform.position;
        Engine.Step();
    }

    [Fact]
    public void PortalTakesTheKeyAndStartsTheRitual()
    {
        StartGame();

        // No key: the message, nothing else
        WalkToPortal(() => Feedback("Can only enter with a dungeon key!"));
        Assert.True(Feedback("Can only enter with a dungeon key!"));
        Assert.NotEqual(Find("RitualArrival").transform.position, Player.position);
        Assert.Equal(0, GameManager.instance.whichDeath);
        Assert.False(Shown("RitualUi"));

        Restart();
        Save(10, 500, 50);
        StartGame();
        // A second key, so the Single after entry shows that exactly one was taken.
        Player.GetComponent<PlayerInventory>().AddItem(new Item { itemType = Item.Itemtype.RitualKey });
        var projectile = new GameObject("Projectile");
        projectile.transform.SetParent(EnemyManager.Instance.EnemyProjectilesContainer);
        WalkToPortal(() => GameManager.instance.whichDeath == 1);

        // One key goes, projectiles are cleared, the player stands in the arena
        var slots = Player.GetComponent<PlayerInventory>().slots;
        Assert.Single(slots, i => i?.itemType == Item.Itemtype.RitualKey);
        Assert.True(projectile == null);
        Assert.Equal(1, GameManager.instance.whichDeath);
        Assert.Equal(Find("RitualArrival").transform.position, Player.position);

        // The ritual: portal out hidden, UIs shown, the goal from the progress ((10 + 100/10 + 50 + 1*5) * 45)
        Assert.Equal("Ritual started", Text("PopUpTitle"));
        Assert.False(Shown("RitualLeavePortal"));
        Assert.True(Shown("RitualUi") && Shown("RitualLootState"));
        Assert.Equal("Stone", LootIcon);
        // (10 + 10 + 50 + 5) * 45 = 3375, logged as a bare number.
        Assert.Contains("3375", Log);
        Assert.True(Find("RitualEnemy").GetComponent<Collider2D>().enabled);
        // The timer starts at 30 and shows whole seconds: 29 after 1 s, 19 after 11 s.
        Assert.Equal("30", Text("RitualTimer"));
        Engine.Run(1);
        Assert.Equal("29", Text("RitualTimer"));
        Engine.Run(10);
        Assert.Equal("19", Text("RitualTimer"));

        // Options are locked
        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        Assert.False(Shown("OptionsUi"));
        Assert.Empty(Problems);
    }

    [Fact]
    public void RitualPaysByTheStateReached()
    {
        // Damage 1000, so the held attack reaches the top state long before time runs out.
        Save(1000, 500, 50, whip: true);
        StartGame();
        // Seeded after StartGame, so the payout rolls repeat.
        UnityEngine.Random.InitState(3);
        Enter();
        Player.position = Find("RitualEnemy").transform.position;
        Engine.SetMouse(Player.position + Vector3.up);
        Engine.Press(KeyCode.Mouse0);
        Engine.Run(15);
        Assert.NotEqual("Stone", LootIcon);
        // 15 + 16.1 = 31.1 s, past the 30 s timer.
        Engine.Run(16.1f);
        Engine.Release(KeyCode.Mouse0);

        // Paid at the top state: gold and exp as written, 1000 anima, 5 items a chest near the exit point
        Assert.Equal("Challenge Completed!", Text("UiTitle"));
        string text = Text("UiText");
        Assert.Contains("Anima loot", text);
        Assert.Contains("extra 1000 anima", text);
        var paid = Regex.Match(text, @"with (\d+) gold and (\d+) exp, you also recieved (\d+) chests");
        int gold = int.Parse(paid.Groups[1].Value), chests = int.Parse(paid.Groups[3].Value);
        Assert.InRange(gold, 450, 550);
        Assert.Equal((500 + gold).ToString(), Text("GoldText"));
        Assert.Equal("1000", Text("AnimaText"));
        Assert.InRange(chests, 2, 5);
        // Five items for each chest, and one more when the text names an extra loot bag.
        Assert.Equal(chests * 5 + (text.Contains("EXTRA loot bag") ? 1 : 0), ItemsNearExit);

        // The ritual ends: options unlock, the UIs hide, the portal out shows and E on it leads to the exit point
        Assert.False(Shown("RitualUi") || Shown("RitualLootState"));
        Assert.False(Find("RitualEnemy").GetComponent<Collider2D>().enabled);
        Assert.True(Shown("RitualLeavePortal"));
        Player.position = Find("RitualLeavePortal").transform.position;
        Engine.Step();
        Assert.True(Shown("PressEToLeave"));
        Engine.Tap(KeyCode.E);
        Engine.Step();
        // The E press is handled on the first step and the move on the next.
        Engine.Step();
        Assert.Equal(Find("RitualExitPoint").transform.position, Player.position);
        Assert.False(Shown("PressEToLeave"));
        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        Assert.True(Shown("OptionsUi"));
        Assert.Empty(Problems);
    }

    [Fact]
    public void DyingInTheRitualPaysNothing()
    {
        Save(10, 500, 50);
        StartGame();
        // A death outside the big dungeon is not the ritual's
        Stats.takeDamage(1000, -1);
        Assert.Equal("You died!", Text("PopUpTitle"));
        Assert.False(Shown("UiTitle"));

        Enter();
        Engine.Run(5);
        Stats.takeDamage(1000, -1);
        Engine.Step();
        Assert.Equal("Challenge Failed!", Text("UiTitle"));
        Assert.Equal(Find("RitualArrival").transform.position, Player.position);
        Assert.True(Shown("RitualLeavePortal"));
        Assert.False(Shown("RitualUi") || Shown("RitualLootState"));
        Assert.False(Find("RitualEnemy").GetComponent<Collider2D>().enabled);

        // The timer stopped: nothing is paid later
        Engine.Run(30);
        Assert.Equal("Challenge Failed!", Text("UiTitle"));
        Assert.Equal("500", Text("GoldText"));
        Assert.Equal(0, ItemsNearExit);
        Assert.Empty(Problems);
    }

    [Fact]
    public void DamageAndDebuffsRaiseTheLootState()
    {
        // A progress that comes to nothing: the goal is 10000 (iron from 10000/2.75, emerald /2, gold /1.4)
        Save(0, 0, 0, lvl: 0, health: 9);
        StartGame();
        // A second key for the re-entry later.
        Player.GetComponent<PlayerInventory>().AddItem(new Item { itemType = Item.Itemtype.RitualKey });
        Enter();
        Assert.Contains("10000", Log);
        void Hit(int dmg, string icon) { Enemy.takeDamage(dmg, 6, Stats); Assert.Equal(icon, LootIcon); }
        Hit(3636, "Stone");
        // 10000 / 2.75 is about 3636.4, so 3636 stays Stone and 3637 reaches Iron.
        Hit(1, "Iron");
        Hit(1358, "Iron");

        // A fire debuff ticks 1 a second for 5 seconds, its icon on the enemy until it decays
        Enemy.SetDebuff(DebuffsManager.GlobalDebuffTimer, 1, 0);
        Assert.True(Enemy.HasFlameDebuff());
        // 3637 + 1358 = 4995. After 4.1 s four ticks make 4999, one short of emerald's 5000; the
        // fifth tick reaches it.
        Engine.Run(4.1f);
        Assert.Equal("Iron", LootIcon);
        Assert.NotNull(Find("RitualEnemy").transform.Find("Debuff0"));
        Engine.Run(1);
        Assert.Equal("Emerald", LootIcon);
        Assert.Null(Find("RitualEnemy").transform.Find("Debuff0"));
        Hit(2142, "Emerald");
        // 10000 / 1.4 is about 7142.9: 5000 + 2142 = 7142 stays Emerald and 7143 is GoldOre.
        Hit(1, "GoldOre");
        Hit(2856, "GoldOre");

        // Time up one short of the top: what was missed, and at least 1 gold and 1 exp from a progress of nothing
        Engine.Run(26);
        Assert.Equal("Challenge Completed!", Text("UiTitle"));
        Assert.Contains("Gold loot, so the old god rewards you with 1 gold and 1 exp", Text("UiText"));
        Assert.Contains("You have dealt 9999 overall!You have missed the next Loot state by 1 dmg!", Text("UiText"));

        // Out and in again with the second key: a new ritual from nothing, its goal from the new progress, the top state at it
        Player.position = Find("RitualLeavePortal").transform.position;
        Engine.Step();
        Engine.Tap(KeyCode.E);
        Engine.Step();
        Engine.Press(KeyCode.W);
        // The loop ends once y reaches 10, which the arrival point is expected to meet after the
        // move.
        for (int i = 0; i < 100 && Player.position.y < 10; i++) Engine.Step();
        Engine.Release(KeyCode.W);
        Assert.Equal(Find("RitualArrival").transform.position, Player.position);
        Assert.Equal("Stone", LootIcon);
        // Length > 0 keeps out empty lines, which All would also accept as all digits.
        int goal = int.Parse(Log.Last(l => l.Length > 0 && l.All(char.IsDigit)));
        Assert.NotEqual(10000, goal);
        // One under the goal is already above goal / 1.4; the goal itself is the top state.
        Hit(goal - 1, "GoldOre");
        Hit(1, "AnimaCrystal");

        // A fire debuff renewed after 2 s: the running one stops, the flame lasts 5 s from the renewal and is then gone
        Enemy.SetDebuff(DebuffsManager.GlobalDebuffTimer, 0, 0);
        Engine.Run(2);
        Enemy.SetDebuff(DebuffsManager.GlobalDebuffTimer, 0, 0);
        // 6.5 s after the first fire but only 4.5 s after the renewal, so it still burns. One more
        // second passes the 5 s.
        Engine.Run(4.5f);
        Assert.True(Enemy.HasFlameDebuff());
        Engine.Run(1);
        Assert.False(Enemy.HasFlameDebuff());
        Assert.Empty(Problems);
    }
}
