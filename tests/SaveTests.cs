/*
 * Checks that the game saves to and loads from the DataToSave file, and the village features tied
 * to it: the reset npc, the class change offer, volume buttons, water, the options window and
 * ground clicks. Tests build up state with simulated input and save by quitting or through
 * SaveLoadManager.Instance.SaveGame. They then call Restart and StartGame to load the save back
 * and compare. The helpers move the player directly and run frames of time after each action, so
 * its effects are in place before the next step. A class change needs ResetAtTheNpc first, since
 * its npc only opens after a reset.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Image = UnityEngine.UI.Image;

public class SaveTests : GameTest
{
    /// <summary>
    /// The save file's path, taken again on each access.
    /// </summary>
    string Data => SaveFile("DataToSave");
    static AudioManager Audio => AudioManager.Instance;

    // The player walks onto a thing (as `goto` does) and the frames run.
    static void Goto(string name, float seconds = 0.2f)
    {
        // The default 0.2 s of frames gives whatever is at that spot time to react.
        GameManager.instance.Player.position = Find(name).transform.position;
        Engine.Run(seconds);
    }

    /// <summary>
    /// Each tap is followed by 0.1 s of frames so the UI it opens or closes has settled.
    /// </summary>
    static void Key(KeyCode key) { Engine.Tap(key); Engine.Run(0.1f); }

    static float Mixer(string name)
    {
        // All three volume parameters are read from the one mixer behind the background music's
        // output group.
        Audio.backGroundAudio.outputAudioMixerGroup.audioMixer.GetFloat(name, out float value);
        return value;
    }
    /// <summary>
    /// A shortcut or ability icon can stay shown with its Image turned off, so both must hold.
    /// </summary>
    static bool Icon(string name) => Shown(name) && Find(name).GetComponent<Image>().enabled;
    static PlayerInventory Inventory => GameManager.instance.Player.GetComponent<PlayerInventory>();

    void ResetAtTheNpc()
    {
        Goto("ResetNpc");
        Key(KeyCode.E);
        // Click reports whether the reset button was hit, and the test fails if it was not.
        Assert.True(Engine.Click(Find("ResetButton")));
        Engine.Run(0.1f);
    }

    /// <summary>
    /// One session touches every saved part; the file is checked for each part, then loaded back
    /// and saved again.
    /// </summary>
    [Fact]
    public void SaveWritesEveryPartAndLoadingBringsItBack()
    {
        // A fixed seed so the session plays out the same on every run.
        UnityEngine.Random.InitState(3);
        StartGame();
        Assert.False(File.Exists(Data)); // a new game
        Assert.Equal("0", Text("GoldText"));

        ResetAtTheNpc(); // resets: 1, the class change opens
        Key(KeyCode.Escape);
        // Master once, effects once, music twice: from -45 and 0 this gives the saved -40, 4 and
        // 8.
        foreach (var button in new[] { "MasterVolumeButton", "EffectsVolumeButton", "MusicVolumeButton", "MusicVolumeButton" })
            Engine.Click(Find(button));
        Key(KeyCode.Escape);
        // Enough exp for level 2, which both the save and the LvL text show.
        Stats.ChangeExp(100);
        Stats.ChangeGold(150);
        Stats.ChangeAnima(250, false);

        SetFirstSkillOnQ();

        Inventory.AddItem(new Item { itemType = Item.Itemtype.Healthpot });
        Inventory.AddItem(new Weapon(1, 10, 2, -1));
        Key(KeyCode.Tab);
        Engine.Drop(Find("InventorySlot0"), Find("ShortCutSlot1"));
        // After loading, the potion shows as RedPotion on shortcut 1 and the weapon as
        // SwordWeaponSprite on shortcut 2.
        Engine.Drop(Find("InventorySlot1"), Find("ShortCutSlot2"));
        Key(KeyCode.Tab);

        Goto("QuestsTable"); // "A fresh start" (the reset npc was talked to) completed, "Into the dark side" taken
        Key(KeyCode.E);
        Engine.Click(Find("QuestsTable").GetComponent<QuestsTable>().Quest[3].gameObject);
        Engine.Click(Find("CompleteQuestButton"));
        Engine.Run(0.1f);
        Engine.Click(Find("UiTableQuest(Clone)"));
        Key(KeyCode.Escape);
        Key(KeyCode.Escape);
        // Unlocks bestiary entry 5, the sixth in the saved list.
        Find("Bestiary").GetComponent<EnemiesCollectedManager>().CheckUnlocked(5);

        Engine.Quit(); // OnApplicationQuit saves
        string saved = File.ReadAllText(Data);
        // Values must appear exactly as element content in the XML save.
        foreach (var part in new[] { "<MasterVolume>-40<", "<EffectVolume>4<", "<MusicVolume>8<", "<PlayerGold>150<", "<PlayerAnima>250<",
            "<PlayerLvL>2<", "<openedOnce>true<", "<QuestsDone>1<", "<IsActive>true<", "<Resets>1<", "<playerClassChangeIsActive>true<",
            "<Item.Itemtype>Healthpot<", "<itemType>Healthpot<" })
            Assert.Contains(part, saved);
        // The first AbilityActive entry 0 and the first UpgradedCountList entry 1 come from the
        // skill set on Q.
        Assert.Matches("<AbilityActive[^>]*><a:int>0<", saved);
        Assert.Matches("<UpgradedCountList[^>]*><a:int>1<", saved);
        // Five entries of any value, then true at index 5.
        Assert.Matches("<EnemiesUnlockedList[^>]*>(<a:boolean>[a-z]+</a:boolean>){5}<a:boolean>true<", saved);

        Restart();
        StartGame();
        // One second of frames so the loaded values reach the UI before they are read.
        Engine.Run(1f);
        Assert.Equal("150", Text("GoldText"));
        Assert.Equal("LvL 2", Text("LvLText"));
        Assert.Equal(-40, Mixer("MasterVolume"));
        Assert.Equal(("RedPotion", "SwordWeaponSprite"), (Find("ShortCut1").GetComponent<Image>().sprite.name, Find("ShortCut2").GetComponent<Image>().sprite?.name));
        Assert.Equal("DashIcon", Find("AbilitySlot0Icon").GetComponent<Image>().sprite.name);
        Assert.True(Find("ChangeClassNpc").GetComponent<ChangePlayerClassUtil>().isActive);
        SaveLoadManager.Instance.SaveGame();
        // Saving right after loading writes the same file byte for byte, so the round trip drops
        // nothing.
        Assert.Equal(saved, File.ReadAllText(Data));

        // the loaded opening quests complete once their condition is met: through the portal, then Iwan
        Goto("DungeonPortal");
        Goto("Iwan");
        Goto("QuestsTable");
        Key(KeyCode.E);
        Engine.Click(Find("CompleteQuestButton"));
        Engine.Run(0.1f);
        Engine.Click(Find("UiTableQuest(Clone)"));
        Engine.Click(Find("CompleteQuestButton"));
        SaveLoadManager.Instance.SaveGame();
        // Two more quests handed in at the table: 1 + 2 = 3.
        Assert.Contains("<QuestsDone>3<", File.ReadAllText(Data));
        Assert.Empty(Problems);
    }

    // A head with +5 damage (and 10 life steal) and a damage potion: the save holds the player's own damage, both come back after
    void EquipHeadAndDrinkDamagePotion()
    {
        // Built by hand with rarity -1 bonus stats, so only the damage and life steal set here
        // apply.
        Inventory.AddItem(new Item { itemType = Item.Itemtype.Head, Availability = 1, extraStat = new ItemExtraStat(-1, 0) { BonusDmg = 5, BonusLifesteal = 10 } });
        Inventory.AddItem(new Item { itemType = Item.Itemtype.DamagePotion });
        Key(KeyCode.Tab);
        // The head goes straight into the head slot; the potion goes on shortcut 1, and Alpha1
        // drinks it.
        Engine.Drop(Find("InventorySlot0"), Find("HeadSlot"));
        Engine.Drop(Find("InventorySlot1"), Find("ShortCutSlot1"));
        Key(KeyCode.Tab);
        Key(KeyCode.Alpha1);
    }

    [Fact]
    public void BuffsAndBonusStatsStepOutOfTheSave()
    {
        StartGame();
        EquipHeadAndDrinkDamagePotion();
        Assert.Equal(30, Stats.getDmg()); // 10 + 5, doubled by the buff
        SaveLoadManager.Instance.SaveGame();
        // The saved damage is the base 10, without the head's 5 or the buff's doubling, and saving
        // leaves the live value at 30.
        Assert.Contains("<PlayerDmg>10<", File.ReadAllText(Data));
        Assert.Equal(30, Stats.getDmg());
        // An Immortal buff running when the save is written still works afterwards.
        BuffsManager.Instance.InitBuff(BuffType.Immortal, 60);
        SaveLoadManager.Instance.SaveGame();
        Stats.takeDamage(500, 0);
        Assert.Equal("1/100", Text("HealthText")); // still immortal after the save

        Restart();
        StartGame();
        Assert.Equal(15, Stats.getDmg()); // the head is back, the buff is not
        Assert.Empty(Problems);
    }

    // At the skill tree: upgrade skill 0 and set it on Q.
    void SetFirstSkillOnQ()
    {
        // Skill button 0 is upgraded once, then set on Q; later assertions read 1/ on the button
        // and DashIcon in ability slot 0.
        Goto("SkillTreeNpc");
        Key(KeyCode.E);
        Engine.Click(Find("SkillButton0"));
        Engine.Click(Find("SingleSkillSetUi(Clone)"));
        Engine.Click(Find("SetAbilityQ"));
        Engine.Click(Find("SkillTreeCloseButton"));
    }

    /// <summary>
    /// First builds everything a reset clears: a level from exp, the skill on Q, the head, a buff
    /// and a shortcut item; afterwards each is back to a new game's and the class change npc is
    /// active.
    /// </summary>
    [Fact]
    public void ResetSetsBackEveryResetableAndOpensTheClassChange()
    {
        StartGame();
        Stats.ChangeExp(100);
        SetFirstSkillOnQ();
        EquipHeadAndDrinkDamagePotion();
        Inventory.AddItem(new Item { itemType = Item.Itemtype.Healthpot });
        Key(KeyCode.Tab);
        Engine.Drop(Find("InventorySlot0"), Find("ShortCutSlot2"));
        Key(KeyCode.Tab);
        Assert.True(Shown("Buff(Clone)") && Icon("ShortCut2") && Icon("AbilitySlot0Icon"));
        Assert.StartsWith("1/", Text("SkillButton0Text"));
        var change = Find("ChangeClassNpc").GetComponent<ChangePlayerClassUtil>();
        Assert.False(change.isActive);

        ResetAtTheNpc();
        // The button text starts with the upgrade count, 1/ before the reset and 0/ after.
        Assert.StartsWith("0/", Text("SkillButton0Text"));
        Assert.False(Shown("Buff(Clone)") || Icon("ShortCut2") || Icon("AbilitySlot0Icon"));
        Assert.Equal(10, Stats.getDmg());
        Assert.Equal("LvL 1", Text("LvLText"));
        Assert.Equal((9, "WhipWeapon(Clone)"), (Inventory.ListOfEquipment[2].Availability, Find("WeaponParent").transform.Cast<Transform>().Single().name)); // a new game's whip in hand
        Assert.Equal(1, Find("ResetNpc").GetComponent<ResetNpc>().getResets());
        Assert.True(change.isActive);
        Assert.False(Shown("ResetUi"));
        Stats.takeDamage(50, 0);
        Stats.tryLifeSteal(100); // the head's bonus stats went with the reset
        // Without the head's life steal bonus, the heal does nothing and health stays at 100 - 50
        // = 50.
        Assert.Equal("50/100", Text("HealthText"));
        EquipHeadAndDrinkDamagePotion();
        SaveLoadManager.Instance.SaveGame();
        // After equipping and drinking again, the save still holds only the base 10.
        Assert.Contains("<PlayerDmg>10<", File.ReadAllText(Data));
        Assert.Empty(Problems);
    }

    static bool Feedback(string text) => Engine.Objects().Any(g => g.name == "Feedback(Clone)" && g.GetComponent<TextMeshProUGUI>().text == text);

    /// <summary>
    /// Holds D for 0.2 s, releases it and steps once, then returns the distance moved; 0 means
    /// movement was blocked.
    /// </summary>
    static float Walk()
    {
        var start = GameManager.instance.Player.position;
        Engine.Press(KeyCode.D);
        Engine.Run(0.2f);
        Engine.Release(KeyCode.D);
        Engine.Step();
        return Vector3.Distance(start, GameManager.instance.Player.position);
    }

    [Fact]
    public void ChangeClassPaysSavesAndLeadsToTheClassChoice()
    {
        StartGame();
        ResetAtTheNpc();
        Stats.ChangeAnima(900, false);
        Goto("ChangeClassNpc");
        Assert.True(Shown("ChangeClassUi"));
        Assert.Equal("400", Text("ChangeClassCost")); // (1 reset + 1) * 200
        Assert.Equal("Current Anima:\n900", Text("ChangeClassAnima"));
        // Movement is locked while the offer is open.
        Assert.Equal(0, Walk());

        Engine.Click(Find("ChangeClassButton"));
        Engine.Click(Find("ChangeClassButton")); // nothing more
        // 900 - 400 = 500: only one payment was taken.
        Assert.Equal(500, Stats.getAnima());
        // The new anima is written to the save at once, before the scene changes.
        Assert.Contains("<PlayerAnima>500<", File.ReadAllText(Data));
        Engine.Run(0.9f);
        // The class file exists 0.9 s after the click.
        Assert.True(File.Exists(SaveFile(GameManager.whichClassFile)));
        Engine.Run(0.2f);
        Assert.Equal("ChooseAClass", Scene);
        // By 1.1 s the ChooseAClass scene is loaded and the class file is gone.
        Assert.False(File.Exists(SaveFile(GameManager.whichClassFile)));
        Assert.Empty(Problems);
    }

    [Fact]
    public void ClassChangeNeedsResetAndAnimaOrCloses()
    {
        StartGame();
        Goto("ChangeClassNpc"); // not active before a reset
        Assert.False(Shown("ChangeClassUi"));

        ResetAtTheNpc();
        // 399 is one short of the 400 cost.
        Stats.ChangeAnima(399, false);
        Goto("ChangeClassNpc");
        Engine.Click(Find("ChangeClassButton"));
        Assert.False(Shown("ChangeClassUi"));
        Assert.True(Feedback("You did not change the class because you did not have enough anima!"));
        Assert.Equal(399, Stats.getAnima());
        // The refused offer closed, so walking works again.
        Assert.True(Walk() > 0);

        Goto("QuestsTable");
        Goto("ChangeClassNpc"); // the offer was used up
        // Walking away and back does not reopen the offer; it stays closed until another reset.
        Assert.False(Shown("ChangeClassUi"));

        ResetAtTheNpc();
        Goto("ChangeClassNpc");
        // Second reset: (2 + 1) * 200 = 600.
        Assert.Equal("600", Text("ChangeClassCost"));
        Engine.Click(Find("StopChangeClassButton"));
        Assert.False(Shown("ChangeClassUi"));
        Assert.True(Feedback("You did not change the class!"));
        // Declining closes the offer and keeps the Game scene.
        Assert.Equal("Game", Scene);
        Assert.Empty(Problems);
    }

    [Fact]
    public void VolumeButtonsStepTheMixerAndTheVillageMusicPlays()
    {
        StartGame();
        Assert.Equal(Audio.VillageGameBackGround, Audio.backGroundAudio.clip);
        Assert.True(Audio.backGroundAudio.isPlaying);
        Key(KeyCode.Escape);
        // Master starts at -45 and each click adds 5 up to -20, then drops to -65; effects and
        // music start at 0 and step by 4 up to 20, then drop to -16.
        foreach (var (mixer, steps) in new[] { ("MasterVolume", "-40 -35 -30 -25 -20 -65"), ("EffectsVolume", "4 8 12 16 20 -16"),
            ("MusicVolume", "4 8 12 16 20 -16") })
        {
            Assert.Equal(mixer == "MasterVolume" ? -45 : 0, Mixer(mixer));
            // Clicks once per expected value and records the mixer value after each click.
            Assert.Equal(steps, string.Join(" ", steps.Split(' ').Select(_ => { Engine.Click(Find(mixer + "Button")); return Mixer(mixer); })));
        }
    }

    [Fact]
    public void WaterAnimatesAndSoundsWhileThePlayerSeesIt()
    {
        StartGame();
        var tiles = Find("Water").GetComponentsInChildren<Animator>();
        // Two animated tiles, both off until the player is near.
        Assert.Equal(2, tiles.Length);
        Assert.All(tiles, a => Assert.False(a.enabled));
        Goto("Water");
        Assert.All(tiles, a => Assert.True(a.enabled));
        Assert.True(Audio.WaterAudio.isPlaying);
        Assert.Equal(Audio.WaterSound, Audio.WaterAudio.lastPlayed);
        Goto("QuestsTable");
        // Moving away turns the animation and the sound off again.
        Assert.All(tiles, a => Assert.False(a.enabled));
        Assert.False(Audio.WaterAudio.isPlaying);
    }

    [Fact]
    public void OptionsTextsAnimateInTurnAndTheBarDragsTheWindow()
    {
        StartGame();
        // Trigger names set on each text's animator, kept in order.
        var options = Find("OptionsTextOptions").GetComponent<Animator>().triggerLog;
        var paused = Find("OptionsTextPaused").GetComponent<Animator>().triggerLog;
        Key(KeyCode.Escape);
        Assert.Equal((1, 0), (options.Count, paused.Count));
        Engine.Run(0.1f);
        Assert.Equal((1, 1), (options.Count, paused.Count));
        Engine.Run(0.7f);
        // Options animates at once, Paused 0.1 s later, and Options again 0.7 s after that.
        Assert.Equal((2, 1), (options.Count, paused.Count));
        Assert.All(options.Concat(paused), t => Assert.Equal("DoAnimation", t));

        var window = Find("OptionsUi").transform;
        void MouseTo(float x, float y) { Engine.SetMouse(new Vector3(x, y)); Engine.Step(); }
        Engine.SetMouse(new Vector3(0, 0.5f)); // on the drag bar
        Engine.Press(KeyCode.Mouse0);
        Engine.Step();
        MouseTo(1, 1);
        Assert.Equal(new Vector3(1, 1), window.position);
        MouseTo(2, 1.5f); // off the bar now, still dragging
        Assert.Equal(new Vector3(2, 1.5f), window.position);
        Engine.Release(KeyCode.Mouse0);
        MouseTo(0, 0);
        // Once the mouse is released, moving it leaves the window where it is.
        Assert.Equal(new Vector3(2, 1.5f), window.position);
    }

    [Fact]
    public void GroundClickLogsTheTileCellAndBigNumbersShowAsA()
    {
        StartGame();
        Engine.SetMouse(new Vector3(0.5f, 0.5f));
        Key(KeyCode.Mouse0);
        Engine.SetMouse(new Vector3(-0.5f, 0.1f));
        Key(KeyCode.Mouse0);
        // Only log lines starting with ( are compared, one tile cell for each click.
        Assert.Equal(new[] { "(3, 3, 0)", "(-4, 0, 0)" }, Log.Where(l => l.StartsWith("(")));

        var numbers = NumbersDisplayer.Instance;
        // Up to 9999 a number shows as digits; 10000 shows as 1A.
        Assert.Equal(("9999", "1A"), (numbers.DisplayNumber(9999), numbers.DisplayNumber(10000)));
    }
}
