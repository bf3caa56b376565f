using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The class abilities: unlocked in a player's earlier session (the save), set on the slots Q, Space, X, R, fired with their keys.
public class ClassAbilityTests : GameTest
{
    /// <summary>
    /// The health label reads "current/max", e.g. "90/100".
    /// </summary>
    static string Health => Find("HealthText").GetComponent<TextMeshProUGUI>().text;

    // A save with the six abilities unlocked (skills 0, 4, 6, 11, 12, 13) and put on slots (AbilityActive, in that order: slot or -1)
    void StartWith(string classString, params int[] slots)
    {
        StartGame(classString);
        // Quitting writes the save. It is then edited and the game restarted so the load picks up
        // the edit.
        Engine.Quit();
        DataToLoadSave data = ReadSave();
        // One digit per skill, turned to 0 or 1 by c - '0'. The ones at 0, 4, 6, 11, 12 and 13 are
        // the six unlocked abilities.
        data.UpgradedCountList = "100010100001110".Select(c => c - '0').ToList();
        data.AbilityActive = slots;
        WriteSave(data);
        Restart();
        StartGame(classString);
    }

    // Time passing in town (the cooldowns count down)
    static void Wait(float seconds) => Engine.Run(seconds, 0.5f);

    // Through the town portal: the first level's two skeletons (40 health), at (59.08, 0.82) and (60.50, 0.32); the player at (60, -2)
    static Enemy[] EnterDungeon()
    {
        // The seed is set before the portal so both skeletons always spawn at the positions given
        // above.
        Random.InitState(26);
        Player.position = Find("DungeonPortal").transform.position;
        Engine.Step();
        Engine.Step();
        // Sorted by x, so index 0 is the left skeleton (59.08) and index 1 the right one (60.50).
        return Object.FindObjectsOfType<Enemy>().OrderBy(e => e.transform.position.x).ToArray();
    }

    /// <summary>
    /// Health is the bar's x scale times 40, e.g. scale 0.75 gives 30. A destroyed enemy compares
    /// equal to null and counts as 0.
    /// </summary>
    static float Hp(Enemy e) => e == null ? 0 : Mathf.Round(40 * e.transform.GetChild(0).GetChild(0).localScale.x);

    static int Count(string name) => Engine.Objects().Count(g => g.activeInHierarchy && g.name == name);

    static int Buffs(string sprite) => Engine.Objects().Count(g => g.activeInHierarchy && g.name == "Buff(Clone)" && g.GetComponent<Image>().sprite.name == sprite);

    // At the skill-tree NPC: E, a click on the unlocked ability, on the slot's button, then close
    static void SetAbility<T>(int slot) where T : InteractableSkill
    {
        var npc = Find("SkillTreeNpc");
        Player.position = npc.transform.position;
        Engine.Step();
        Tap(KeyCode.E);
        // Click reports whether it hit something, so a missing skill button fails the test here.
        Assert.True(Engine.Click(Engine.Objects().First(g => g.GetComponent<SingleSkillUi>()?.SkillInHere == npc.GetComponent<T>())));
        // Slot 0 to 3 maps to the Q, Space, X and R buttons.
        Assert.True(Engine.Click(Find("SetAbility" + new[] { "Q", "Space", "X", "R" }[slot])));
        Engine.Click(Find("SkillTreeCloseButton"));
        Player.position = Vector3.zero;
    }

    [Fact]
    public void RogueAbilities()
    {
        StartWith("Rogue", 0, 1, 2, 3, -1, -1); // Dash Q, Throw Shuriken Space, Throw Stored X, Smoke Cloud R
        Wait(41);
        Tap(KeyCode.Q); // along the look direction (right at the start), a spinning shuriken
        Engine.Run(0.3f);
        Assert.InRange(Player.position.x, 0.3f, 0.45f);
        Assert.Equal(0, Player.position.y);
        Assert.Equal(1, Count("*spinningShuriken"));

        Engine.SetMouse(Player.position);
        Tap(KeyCode.R); // the cloud on the player: no damage inside, for 3 seconds
        Engine.Step();
        Stats.takeDamage(10, 0);
        Assert.Equal("100/100", Health);
        Assert.Equal(2, Count("*spinningShuriken"));
        Engine.Run(3);
        Stats.takeDamage(10, 0);
        Assert.Equal("90/100", Health);

        var enemies = EnterDungeon();
        Engine.SetMouse(enemies[1].transform.position);
        Tap(KeyCode.Space); // one shuriken at the mouse and a third spinning one
        Assert.Equal(3, Count("*spinningShuriken"));
        Tap(KeyCode.X); // the three spinning ones thrown after it, one each 0.2 s
        Engine.Run(2.45f);
        // One shuriken hit of 10 so far: 40 - 10 = 30.
        Assert.Equal(30, Hp(enemies[1]));
        Engine.Run(0.6f);
        Assert.True(enemies[1] == null); // killed
        Assert.Equal(40, Hp(enemies[0]));
        Assert.Equal(0, Count("*spinningShuriken"));
        Wait(12);
        Tap(KeyCode.Space); // a spinning shuriken that expires (after 7 s) while X waits its turn is not thrown
        Engine.Run(6.85f);
        int thrown = Count("*shuriken");
        Tap(KeyCode.X);
        Engine.Run(0.3f);
        // The count is taken just before X, so any shuriken that X threw would raise it.
        Assert.Equal(thrown, Count("*shuriken"));

        SetAbility<ShurikenRainSkill>(0);
        SetAbility<ShurikenStorm>(1);
        Wait(60);
        enemies = EnterDungeon();
        Engine.SetMouse(enemies[0].transform.position);
        Tap(KeyCode.Q); // rain: 11 damage a second for 3 seconds, 3 spinning shurikens, 5 more at its end
        Tap(KeyCode.Space); // storm: five waves of 8 shurikens, half a second apart
        Engine.Run(2.1f);
        // Five storm waves of 8 give 40.
        Assert.Equal(40, Count("*shuriken"));
        Engine.Run(1.2f);
        // 11 a second for 3 s is 33, which leaves 7 of 40.
        Assert.Equal(7, Hp(enemies[0]));
        Assert.Equal(0, Count("*RainAbility"));
        Wait(6);
        // 16 spinning shurikens remain in the manager's list.
        Assert.Equal(3 + 8 + 5, RogueManager.instance.SpinningShuriken.Count);
        Assert.Empty(Problems);
    }

    [Fact]
    public void PaladinAbilities()
    {
        StartWith("Paladin", 0, -1, -1, 2, 1, 3); // Holy shield Q, Shooting Space, Teleport X, Activate all R
        Wait(61);
        var enemies = EnterDungeon();
        Engine.SetMouse(enemies[0].transform.position);
        Tap(KeyCode.Space); // a shooting stone on the skeleton: its holy light hits it
        Engine.Run(0.1f);
        var shooting = Find("*HolyStone");
        // A range, since at least one 10-damage light hit has landed within 0.1 s.
        Assert.InRange(Hp(enemies[0]), 0, 30);
        Assert.Equal(40, Hp(enemies[1]));

        Engine.SetMouse(new Vector3(60, -1.5f, 0));
        Tap(KeyCode.Q); // a shielding stone
        // The newest stone. The shooting stone was found earlier with Find.
        var shield = Engine.Objects().Last(g => g.name == "*HolyStone");
        Assert.Equal("ShieldHolyStone", shield.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("HolyStoneShield(Clone)", shield.transform.GetChild(0).name);
        Tap(KeyCode.R); // every stone takes the last type: the shooting one shields
        Assert.Equal("ShieldHolyStone", shooting.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains(shooting.transform.Cast<Transform>(), t => t.name == "HolyStoneShield(Clone)");

        // A point 0.2 off the stone still counts as under the mouse.
        Engine.SetMouse(shooting.transform.position + new Vector3(0.2f, 0, 0));
        Tap(KeyCode.X); // teleport to the stone under the mouse
        Assert.Equal(shooting.transform.position, Player.position);

        SetAbility<PulsatingHolyStone>(0);
        SetAbility<KnockBackHolyStone>(1);
        Wait(36);
        // Taken first so the pulse's heal shows: 80 plus 10 is 90.
        Stats.takeDamage(20, 0);
        enemies = EnterDungeon();
        var at = enemies[1].transform.position;
        Player.position = at + new Vector3(0, -0.25f, 0);
        Engine.SetMouse(at + new Vector3(0, -0.1f, 0));
        Tap(KeyCode.Q); // a pulsating stone: the damage (10) to the enemies in it, as much health to the player in it
        Engine.Run(0.1f);
        Assert.True(Find("*HolyStone").GetComponent<Animator>().GetBool("Pulsating"));
        // The pulse's 10 damage: 40 - 10 = 30.
        Assert.Equal(30, Hp(enemies[1]));
        Assert.Equal("90/100", Health);

        Player.position = new Vector3(60, -2, 0);
        at = enemies[0].transform.position;
        Engine.SetMouse(at + new Vector3(0.1f, 0, 0));
        Tap(KeyCode.Space); // a stone knocking the skeleton back, out of its reach
        Engine.Run(1);
        // Pushed at least 0.15 to the left, and untouched at 40.
        Assert.True(enemies[0].transform.position.x < at.x - 0.15f);
        Assert.Equal(40, Hp(enemies[0]));
        Assert.Empty(Problems);
    }

    [Fact]
    public void ThornosAbilities()
    {
        StartWith("Thorn", 0, 1, 2, -1, -1, 3); // Thorn stack Q, Thorn speed Space, Frontal X, Ultimate form R
        Wait(68);
        Tap(KeyCode.Q); // one thorn stack: a Thorn buff (+10% thorn)
        Assert.Equal(1, Buffs("ThornBuff"));

        var enemies = EnterDungeon();
        Player.position = enemies[1].transform.position + new Vector3(-0.4f, 0, 0);
        Engine.SetMouse(enemies[1].transform.position);
        Tap(KeyCode.X); // the frontal towards the mouse: damage (10) and 10 more for each stack spent
        Assert.Equal(0, Buffs("ThornBuff"));
        Engine.Run(1.3f);
        // 10 plus 10 for the one stack spent: 40 - 20 = 20.
        Assert.Equal(20, Hp(enemies[1]));
        Assert.Equal(40, Hp(enemies[0]));

        Tap(KeyCode.R); // ten stacks, the other slots' cooldowns reset
        Assert.Equal(10, Buffs("ThornBuff"));
        Assert.False(Find("AbilitySlot0Cooldown").activeSelf);
        Assert.False(Find("AbilitySlot2Cooldown").activeSelf);
        Assert.True(Find("AbilitySlot3Cooldown").activeSelf);
        Tap(KeyCode.Q);
        Assert.Equal(11, Buffs("ThornBuff"));
        Tap(KeyCode.Space); // the stacks spent for speed: a Movementspeed buff (+0.1) each
        Assert.Equal(0, Buffs("ThornBuff"));
        Assert.Equal(11, Buffs("MovementspeedBuff"));
        // Base 0.7 plus 11 buffs of 0.1 gives 1.8, checked to 3 decimals.
        Assert.Equal(0.7f + 1.1f, Stats.getMovementSpeed(), 3);
        Engine.Run(2.2f);
        Tap(KeyCode.X); // the frontal again: the cooldown the form reset counts from its start
        Engine.Run(1.05f);
        Assert.Equal("11", Text("AbilitySlot2Cooldown"));

        SetAbility<TrippleThornStacks>(0);
        SetAbility<ThornJump>(1);
        Wait(31);
        // After 31 s the speed buffs have run out, back to the base 0.7.
        Assert.Equal(0.7f, Stats.getMovementSpeed(), 3);
        enemies = EnterDungeon();
        Tap(KeyCode.Q); // three stacks
        Assert.Equal(3, Buffs("ThornBuff"));
        var target = enemies[0].transform.position;
        Engine.SetMouse(target);
        Tap(KeyCode.Space); // bury: held 0.5 s, then out at the mouse with a stack for the skeleton there
        Engine.Run(0.4f);
        // After 0.4 s still buried where the player entered. At 0.6 s the player is out at the
        // mouse.
        Assert.Equal(new Vector3(60, -2, 0), Player.position);
        Engine.Run(0.2f);
        Assert.Equal(target, Player.position);
        Assert.Equal(4, Buffs("ThornBuff"));
        Assert.Empty(Problems);
    }

    [Fact]
    public void TankAbilities()
    {
        StartWith("Tank", 0, 1, 2, 3, -1, -1); // Shield up Q, Turtle in Space, Not today X, Sneaky tank R
        Engine.Run(0.5f); // the slots are set half a second after the load
        Assert.Equal("99", Text("AbilitySlot1Cooldown")); // turtle: 100 less 1 an upgrade, as when unlocked in the tree
        Wait(100);
        Tap(KeyCode.Q); // the shield object on the player, 3 s
        Assert.Equal(Player, Find("TankShield(Clone)").transform.parent);
        Tap(KeyCode.Space); // turtle: 2 s without moving nor taking damage
        Engine.Press(KeyCode.D);
        Engine.Run(1);
        Stats.takeDamage(10, 0);
        // D is held, yet turtle keeps the player at the origin.
        Assert.Equal(Vector3.zero, Player.position);
        Assert.Equal("100/100", Health);
        Engine.Run(1.1f);
        Stats.takeDamage(10, 0);
        Assert.Equal("90/100", Health);
        Assert.True(Player.position.x > 0);
        Engine.Release(KeyCode.D);
        Engine.Run(1);
        Assert.Equal(0, Count("TankShield(Clone)"));

        Tap(KeyCode.X); // a Lifesteal buff
        Assert.Equal(1, Buffs("LifestealBuff"));
        var enemies = EnterDungeon();
        Engine.SetMouse(enemies[1].transform.position);
        Tap(KeyCode.R); // the trap under the skeleton: damage 10, then gone
        Engine.Run(0.1f);
        Assert.Equal(30, Hp(enemies[1]));
        Assert.Equal(0, Count("Trap(Clone)"));

        SetAbility<InvincibleSkill>(0);
        SetAbility<AoeHook>(1);
        Wait(31);
        enemies = EnterDungeon();
        Tap(KeyCode.Q); // invincible 1 s and a shield of 100 for 2 s
        Stats.takeDamage(50, 0);
        // Invincible for the first second: 50 damage leaves 90.
        Assert.Equal("90/100", Health);
        Engine.Run(1.1f);
        Stats.takeDamage(99, 0);
        // The shield of 100 takes the 99.
        Assert.Equal("90/100", Health);
        Engine.Run(1);
        Stats.takeDamage(10, 0);
        // The shield is gone after 2 s, so the full 10 lands.
        Assert.Equal("80/100", Health);

        // About 1.3 from the right skeleton but about 2.2 from the left one, so only the right one
        // is in the hook's reach of 2.
        Player.position = new Vector3(60.3f, -1, 0);
        Tap(KeyCode.Space); // the hook: after 1 s every enemy within 2 pulled to the player, 20 damage
        Engine.Run(1);
        Assert.Equal(20, Hp(enemies[1]));
        Assert.True(Vector2.Distance(enemies[1].transform.position, Player.position) < 0.1f);
        Assert.Equal(40, Hp(enemies[0]));
        Assert.Empty(Problems);
    }
}
