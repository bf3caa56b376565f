using UnityEngine;
using UnityEngine.Audio;
using static SceneBuilder;

// Core part: the save manager (first object), the managers and asset holders, the player and the screen UI.
// Coordinates: the player starts at (0,0) (HealthBar brings him back there on death); nothing else of this part is
// walked to. OptionsDragBar sits at (0,0.5) while the options show (mouse 0 0.5, press Mouse0, move the mouse).
// Names the host addresses: Player, OptionsUi (Escape), MasterVolumeButton, EffectsVolumeButton, MusicVolumeButton,
// Hud texts (GoldText, AnimaText, LvLText, SkillPointsText, HealthText), Buff(Clone) (hover: ToolTip(Clone)),
// PopUpPanel and UiPanel (AnimationUi), InteractableUi (the "Hold E" prompt), InteractESlider, ShiftModPanel.
public static partial class GameScene
{
    static void BuildCore()
    {
        Obj("SaveLoadManager").AddComponent<SaveLoadManager>();

        Managers = Obj("GameManager");
        var game = Managers.AddComponent<GameManager>();
        Managers.AddComponent<IndividualPlayerProgress>();
        Managers.AddComponent<AttackSpeedCalculator>();
        Managers.AddComponent<ColorAssets>();
        Managers.AddComponent<NumbersDisplayer>();
        var slots = Managers.AddComponent<SlotsAssets>();
        for (int i = 0; i < slots.animaSlotsSprite.Length; i++) slots.animaSlotsSprite[i] = Art("AnimaSlot" + i);
        for (int i = 0; i < slots.artifactSlotsSprite.Length; i++) slots.artifactSlotsSprite[i] = Art("ArtifactSlot" + i);
        for (int i = 0; i < slots.upgradeSlotsSprite.Length; i++) slots.upgradeSlotsSprite[i] = Art("UpgradeSlot" + i);
        slots.abilitiesUnlockedUiSprite = Art("AbilitiesUnlocked");

        Canvas = Obj("Canvas").transform;
        WorldCanvas = Obj("WorldCanvas").transform;

        // The player: stats, health, movement, inventory (wired by the Items part)
        Player = Obj("Player", Vector3.zero);
        Player.tag = "Player";
        Player.AddComponent<Rigidbody2D>().gravityScale = 0;
        Player.AddComponent<BoxCollider2D>().size = new Vector2(0.16f, 0.16f);
        var hud = Obj("Hud", Canvas).transform;
        Add<PlayerStats>(Player, "goldText", Text("GoldText", hud, "0"), "animaText", Text("AnimaText", hud, "0"),
            "lvlText", Text("LvLText", hud, "LvL 1"), "skillPointsText", Text("SkillPointsText", hud, "0"),
            "expBar", Image("ExpBar", hud, Art("ExpBar")));
        Add<HealthBar>(Player, "healthFill", Image("HealthFill", hud, Art("HealthFill")), "healthText", Text("HealthText", hud));
        Player.AddComponent<PlayerMovement>();
        Player.AddComponent<PlayerInventory>();
        // children: the range the player sees (targets), the item pick-up box, the see-box (water)
        var range = Obj("TargetRange", Player.transform);
        var rangeBox = range.AddComponent<CircleCollider2D>();
        rangeBox.isTrigger = true;
        rangeBox.radius = 1f;
        range.AddComponent<TargetManager>();
        var pickUp = Obj("ItemsPickUp", Player.transform);
        pickUp.tag = "ItemsPickUp";
        Trigger(pickUp, 0.2f);
        var see = Obj("PlayerSeeHitBox", Player.transform);
        see.tag = "PlayerSeeHitBox";
        Trigger(see, 0.3f);

        // The interaction prompt, the E hold slider and the shift/ctrl amount note (Interactable, UpgradeSlot)
        var prompt = Obj("InteractableUi", Canvas, false);
        var interactableUi = Add<InteractableUi>(prompt, "interactText", Text("InteractText", prompt.transform));
        var slider = Image("InteractESlider", Canvas, Art("InteractESlider"));
        slider.fillAmount = 0;
        var shiftPanel = Obj("ShiftModPanel", Canvas, false);
        Set(game, "Player", Player.transform, "InteractESlider", slider, "InteractableUi", interactableUi,
            "shiftModifiableText", Text("ShiftModText", shiftPanel.transform));

        CoreAudioAndOptions();
        CoreUi();
    }

    // AudioManager (its sources and mixer) and the options menu that Escape opens, with the volume buttons
    static void CoreAudioAndOptions()
    {
        var audioGo = Obj("AudioManager");
        var mixer = AudioMixer.Create("MasterMixer");
        var music = AudioMixerGroup.Create("Music", mixer);
        var effects = AudioMixerGroup.Create("Effects", mixer);
        var audio = audioGo.AddComponent<AudioManager>();
        Set(audio, "MasterMixer", mixer);
        foreach (var source in new[] { "backGroundAudio", "UpgradeAudio", "ErrorAudio", "PetsAudio", "EnemiesAudio", "WaterAudio" })
        {
            var s = Obj(source, audioGo.transform).AddComponent<AudioSource>();
            s.playOnAwake = false;
            s.outputAudioMixerGroup = source == "backGroundAudio" ? music : effects;
            if (source == "backGroundAudio") s.loop = true;
            Set(audio, source, s);
        }
        foreach (var field in typeof(AudioManager).GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(audio, Sound(field.Name));

        var optionsUi = Obj("OptionsUi", Canvas);
        Add<InOptionsModeManager>(Obj("OptionsManager"), "OptionsUi", optionsUi.transform);
        var texts = Obj("OptionsTexts", optionsUi.transform);
        texts.AddComponent<OptionsTextAnimation>();
        foreach (var label in new[] { "Options", "Paused" })
            Text("OptionsText" + label, texts.transform, label).gameObject.AddComponent<Animator>();
        var dragBar = Obj("OptionsDragBar", new Vector3(0, 0.5f), optionsUi.transform); // drag it to move the options window
        var barBox = dragBar.AddComponent<BoxCollider2D>();
        barBox.isTrigger = true;
        barBox.size = new Vector2(0.6f, 0.1f);
        Add<DraggingWindowUtil>(dragBar, "objectToDrag", optionsUi.transform);
        Text("MasterVolumeText", Button("MasterVolumeButton", optionsUi.transform, audio.changeMasterAudio).transform, "Master volume");
        Text("EffectsVolumeText", Button("EffectsVolumeButton", optionsUi.transform, audio.changeEffectAudio).transform, "Effects volume");
        Text("MusicVolumeText", Button("MusicVolumeButton", optionsUi.transform, audio.changeMusicAudio).transform, "Music volume");
    }

    // Tooltips, the new-thing panels and pop-ups, floating texts, buffs bar, debuff icons
    static void CoreUi()
    {
        var toolTip = Obj("ToolTip");
        Text("ToolTipTitle", toolTip.transform);
        Text("ToolTipLines", toolTip.transform);
        Text("ToolTipBody", toolTip.transform);
        Add<ToolTipManager>(Canvas.gameObject, "toolTipPf", Engine.MakePrefab(toolTip).transform,
            "abilityToolTipPosition", Obj("AbilityToolTipPosition", Canvas).transform);

        var panel = Obj("UiPanel", Canvas, false).transform;
        var popUp = Obj("PopUpPanel", Canvas, false).transform;
        Add<AnimationUi>(Canvas.gameObject, "uiPanel", panel, "uiTitle", Text("UiTitle", panel), "uiText", Text("UiText", panel),
            "uiIcon", Image("UiIcon", panel), "unlockedBanner", Text("UnlockedBanner", panel, "UNLOCKED!").transform,
            "popUpPanel", popUp, "popUpTitle", Text("PopUpTitle", popUp), "popUpText", Text("PopUpText", popUp));

        Add<TextFeedback>(WorldCanvas.gameObject, "feedbackPf", Engine.MakePrefab(Text("Feedback", null).gameObject).transform);

        var buff = Obj("Buff");
        buff.AddComponent<UnityEngine.UI.Image>();
        buff.AddComponent<Buff>();
        var bar = Obj("BuffsBar", Canvas);
        var sprites = new Sprite[7];
        for (int i = 0; i < sprites.Length; i++) sprites[i] = Art((BuffType)i + "Buff");
        Add<BuffsManager>(bar, "buffPf", Engine.MakePrefab(buff).transform, "buffsContainer", Obj("Buffs", bar.transform).transform,
            "buffSprites", sprites);

        var debuffs = new Transform[DebuffsManager.debuffsCount];
        string[] names = { "Fire", "Fatigue", "Bleed", "Death" };
        for (int i = 0; i < debuffs.Length; i++)
        {
            var icon = Obj(names[i] + "Debuff");
            icon.AddComponent<SpriteRenderer>().sprite = Art(names[i] + "Debuff");
            debuffs[i] = Engine.MakePrefab(icon).transform;
        }
        Add<DebuffsManager>(Obj("DebuffsManager"), "debuffsPf", debuffs);
    }

    static void Trigger(GameObject go, float size)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(size, size);
    }
}
