/*
 * Checks where the start screen's button leads for each state of the name and class save files,
 * the checks on a typed name, and the class picker's confirm flow. The tests share state through
 * save files: each writes one, then calls Restart before loading a scene again, so the new
 * contents are read. Delays are bracketed by running just short of and just past about 1.5 s.
 * GameStartTests checks, per class, the skill components the tree NPC is built with.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartButtonFollowsTheSaveFiles()
    {
        // No name yet: the button and its image go and the name input shows.
        Engine.LoadScene("StartScreen");
        // Before any click, the name input is hidden.
        Assert.False(Shown("NameInput"));
        Engine.Click(Find("StartButton"));
        Engine.Step();
        // After the click, the button's Button and Image components are expected to be gone, not
        // merely hidden.
        Assert.Null(Find("StartButton").GetComponent<Button>());
        Assert.Null(Find("StartButton").GetComponent<Image>());
        Assert.True(Shown("NameInput"));

        // A name but no class: the "Go" transition, then the class choice after 1.5 s.
        File.WriteAllText(SaveFile(GameManager.saveNameFile), "Hero");
        Restart();
        Engine.LoadScene("StartScreen");
        Engine.Click(Find("StartButton"));
        // The click fires the Go trigger at once. At 1.4 s the scene is unchanged; at 1.6 s it has
        // switched.
        Assert.Contains("Go", Find("Transition").GetComponent<Animator>().triggerLog);
        Engine.Run(1.4f);
        Assert.Equal("StartScreen", Scene);
        Engine.Run(0.2f);
        Assert.Equal("ChooseAClass", Scene);

        // Both: the click sound, then the game after 1.5 s.
        File.WriteAllText(SaveFile(GameManager.whichClassFile), GameManager.TankClassString);
        Restart();
        Engine.LoadScene("StartScreen");
        Engine.Click(Find("StartButton"));
        // The click plays the Click clip on the button's own audio source.
        Assert.Equal("Click", Find("StartButton").GetComponent<AudioSource>().lastPlayed.name);
        Engine.Run(1.6f);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void NameInputChecksTheName()
    {
        Engine.LoadScene("StartScreen");
        Engine.Click(Find("StartButton"));
        foreach (var bad in new[] { "ab", "two words", "muchtoolongname" })
        {
            Engine.Type(Find("NameField"), bad);
            Assert.True(Shown("ErrorName"));
            Engine.Run(2.1f);
            Assert.False(Shown("ErrorName"));
            Assert.False(File.Exists(SaveFile(GameManager.saveNameFile)));
        }
        Engine.Type(Find("NameField"), "Hero");
        // A good name is written at once. With no class saved, the class choice follows.
        Assert.Equal("Hero", File.ReadAllText(SaveFile(GameManager.saveNameFile)));
        Engine.Run(1.6f);
        Assert.Equal("ChooseAClass", Scene);

        // With a class already chosen, a good name leads into the game.
        File.Delete(SaveFile(GameManager.saveNameFile));
        File.WriteAllText(SaveFile(GameManager.whichClassFile), GameManager.RogueClassString);
        Restart();
        Engine.LoadScene("StartScreen");
        Engine.Click(Find("StartButton"));
        Engine.Type(Find("NameField"), "Other");
        Engine.Step();
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void ClassChoiceWritesTheClass()
    {
        Engine.LoadScene("ChooseAClass");
        // Hovering a character shows the play-style panel with its class name, and leaving hides
        // it.
        Engine.PointerEnter(Find("ThornosChar"));
        Assert.True(Shown("PlaystyleContainer"));
        Assert.Equal("Thornos", Find("ClassName").GetComponent<TextMeshProUGUI>().text);
        Engine.PointerExit(Find("ThornosChar"));
        Assert.False(Shown("PlaystyleContainer"));

        // The opening transition ignores clicks.
        Engine.Click(Find("RogueChar"));
        Engine.Run(1.6f);
        Assert.False(Shown("SureTransform"));

        Engine.Click(Find("RogueChar"));
        // After the opening transition, a click shows the confirm panel 1.6 s later and hides all
        // four characters.
        Engine.Run(1.6f);
        Assert.True(Shown("SureTransform"));
        Assert.False(Shown("RogueChar") || Shown("TankChar") || Shown("PaladingChar") || Shown("ThornosChar"));

        Engine.Click(Find("Regret"));
        // Regret brings the characters back and hides the confirm panel at once.
        Assert.True(Shown("RogueChar") && Shown("ThornosChar"));
        Assert.False(Shown("SureTransform"));
        Engine.Click(Find("TankChar")); // during the transition back: ignored
        Engine.Run(1.6f);
        Assert.False(Shown("SureTransform"));

        Engine.Click(Find("PaladingChar"));
        Engine.Run(1.6f);
        Engine.Click(Find("LockIt"));
        // LockIt writes the class file straight away, and the game loads about 1.5 s later.
        Assert.Equal(GameManager.PaladinClassString, File.ReadAllText(SaveFile(GameManager.whichClassFile)));
        Engine.Run(1.6f);
        Assert.Equal("Game", Scene);

        // a new game's whip in the hand: Mouse0 kills the dungeon's enemies for gold and exp
        Assert.Equal("WhipWeapon(Clone)", Find("WeaponParent").transform.GetChild(0).name);
        Random.InitState(3); // the dungeon's enemies stand apart
        // Standing on the portal enters the dungeon after one step.
        Player.position = Find("DungeonPortal").transform.position;
        Engine.Step();
        var enemy = Object.FindObjectOfType<Enemy>();
        // Mouse0 stays held for the whole loop. Each step puts the player 0.15 units below the
        // first enemy found and aims at it, for at most 500 steps or until the enemy is destroyed.
        Engine.Press(KeyCode.Mouse0);
        for (int i = 0; i < 500 && enemy != null; i++)
        {
            Player.position = enemy.transform.position + Vector3.down * 0.15f;
            Engine.SetMouse(enemy.transform.position);
            Engine.Step();
        }
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // checks the kill.
        Assert.True(enemy == null);
        Assert.Equal("3", Text("GoldText")); // 2 + level 1
    }
}

public class GameStartTests : GameTest
{
    [Theory]
    [InlineData("Rogue", 1, typeof(RogueManager), typeof(DashSkill))]
    [InlineData("Tank", 2, null, typeof(ShieldSkill))]
    [InlineData("Paladin", 3, typeof(PaladinManager), typeof(ShieldHolyStone))]
    [InlineData("Thorn", 4, typeof(ThornosManager), typeof(ThornStack))]
    public void GameBuildsTheChosenClassSkillTree(string classString, int whichClass, System.Type manager, System.Type firstAbility)
    {
        StartGame(classString);

        Assert.Equal(whichClass, GameManager.instance.whichClass);
        var tree = Find("SkillTreeNpc");
        // Tank passes no manager type, so no manager component is checked for it.
        if (manager != null) Assert.NotNull(tree.GetComponent(manager));
        var skills = tree.GetComponents<Skill>();
        Assert.Equal(15, skills.Length);
        var abilities = tree.GetComponents<InteractableSkill>();
        Assert.Equal(6, abilities.Length);
        // The six abilities come in the class's order, starting with its first ability, and their
        // sprites match the class's icon list in that order.
        Assert.IsType(firstAbility, abilities[0]);
        var icons = classString switch
        {
            "Rogue" => SkillsAssets.Instance.abilitiesIconsRogue,
            "Tank" => SkillsAssets.Instance.abilitiesIconsTank,
            "Paladin" => SkillsAssets.Instance.abilitiesIconsPaladin,
            _ => SkillsAssets.Instance.abilitiesIconsThornos,
        };
        Assert.Equal(icons, abilities.Select(a => a.thisSprite));
        // Every one of the 15 buttons starts at 0 used, against a maximum beginning with a digit
        // from 1 to 9.
        for (int i = 0; i < 15; i++) Assert.Matches("^0/[1-9]", Find("SkillButton" + i + "Text").GetComponent<TextMeshProUGUI>().text);
        Assert.Empty(Problems);
    }
}
