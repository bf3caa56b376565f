/*
 * Builds the town part of the Game scene by creating objects, adding the game's components and
 * filling their serialized fields by name through Add and Set. UI panels are made inactive under
 * the shared Canvas and handed to the world objects that open them. BuildTown reads Managers and
 * Canvas, so the core part must run first. Where two components refer to each other, the first is
 * created, passed into the second, and then given the second with Set. The Town helpers give each
 * world object a sprite named after it and a box collider.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using static SceneBuilder;

// Town part: the town around (0,0) and the big-dungeon arena. What a player walks to (world units; the player starts at 0,0):
//   QuestsTable (1,1)        quest table: "Press E To open Mission Table", E opens QuestsTableUi (quests, CompleteQuestButton)
//   Iwan (1.6,1)             talk trigger, npc 0        Eestab (-1.3,1.6)   talk trigger, npc 1 (the shop: the upgrade slots)
//   UpgradeSlot1 (-1,1)      UpgradeSlot2 (-1.6,1)      hold E to buy
//   CraftingTable (1,-1)     E opens CraftingUi         PersonalChest (1.8,-1)   E opens PersonalChestUi
//   ResetNpc (-1,-1)         E opens ResetUi (ResetButton); talk trigger, npc 2
//   ChangeClassNpc (-1.8,-1) when active, touching it opens ChangeClassUi (ChangeClassButton, StopChangeClassButton)
//   StoneResource (2.6,0.6)  TreeResource (2.6,0)       BlueHerbResource (2.6,-0.6)   (pickaxe, axe, hoe: Resource.which 0, 1, 2)
//                            ten of each, 0.5 apart toward +x: NAME#2 is at x 3.1 ... NAME#10 at x 7.1
//   Water (0,-3.5)           DungeonPortal (0,2) -> DungeonArrival (60,-2)
//   RitualPortal (-2.6,0)    BigDungeonPortal -> RitualArrival (0,20), in the arena around (0,21):
//   RitualEnemy (0,22)       RitualLeavePortal (-1,20)  E -> RitualExitPoint (-2.6,-0.6)
// UI: Bestiary (always shown), TownGround tilemap (GetTileOfTileMap logs the cell under a Mouse0 click).
public static partial class GameScene
{
    static void BuildTown()
    {
        // Managers must already hold a GameManager from the core part; it is used below to receive
        // the personal chest.
        var game = Managers.GetComponent<GameManager>();
        // TownArts("Tree", 3) gives the sprites Tree0, Tree1 and Tree2. The resource loop later
        // reads these arrays back from env.
        var env = Add<EnviromentAssets>(Obj("EnviromentAssets"), "ResourceTree", TownArts("Tree", 3), "ResourceStone", TownArts("Stone", 3),
            "ResourceHerbBlue", TownArts("HerbBlue", 2), "HerbFarmed", Art("HerbFarmed"));
        var ground = Obj("TownGround", Vector3.zero);
        // Each tilemap cell is 0.16 world units on a side; GetTileOfTileMap gets this same
        // Tilemap.
        Add<GetTileOfTileMap>(ground, "tilemap", Add<Tilemap>(ground, "m_CellSize", new Vector3(0.16f, 0.16f, 1)));

        // Quest table (Iwan) and the quests UI
        var pressQuest = Obj("PressEQuestTable", Canvas, false);
        // The prompt text is nested in a box object and starts empty, unlike the prompts that get
        // a text.
        Text("PressEQuestTableText", Obj("PressEQuestTableBox", pressQuest.transform).transform);
        var questsUi = Obj("QuestsTableUi", Canvas, false).transform;
        var questContainer = Obj("QuestContainer", questsUi).transform;
        var noQuests = Text("NoQuestsText", questsUi, "No quests available");
        // Made with no parent and no listener. The listener, the UiTableQuest's OnClick, is wired
        // before MakePrefab so the prefab carries it.
        var uiQuestPf = Button("UiTableQuest", null, null);
        var uiQuest = Add<UiTableQuest>(uiQuestPf.gameObject, "questName", Text("QuestName", uiQuestPf.transform),
            "questDescription", Text("QuestDescription", uiQuestPf.transform), "questBounty", Text("QuestBounty", uiQuestPf.transform),
            "chosen", Image("QuestChosen", uiQuestPf.transform, Art("QuestChosen"), false).transform,
            "CanCompleteQuest", Image("QuestCanComplete", uiQuestPf.transform, Art("QuestCanComplete"), false).transform);
        uiQuestPf.onClick.AddListener(uiQuest.OnClick);
        Engine.MakePrefab(uiQuestPf.gameObject);
        // The table sits on a 0.5 trigger box so the player can walk into it. Its fields take the
        // inactive quest panel, the E prompt, the quest button prefab and the container.
        var table = Add<QuestsTable>(TownBox(Obj("QuestsTable", new Vector3(1, 1)), 0.5f, true, "QuestsTable"), "QuestsTableUi", questsUi,
            "PressETo", pressQuest.transform, "QuestTableUiPf", uiQuestPf.transform, "QuestContainer", questContainer);
        // Npc id 0; the shop is 1 and the reset NPC is 2.
        TownNpc("Iwan", new Vector3(1.6f, 1), 0, "Iwan: Missions are on my table.");

        // Prefab for one of the player's accepted quests, held later under PlayerQuestHolder by
        // QuestsManager.
        var playerQuestPf = Obj("PlayerQuest");
        Text("PlayerQuestName", Obj("PlayerQuestNameBox", playerQuestPf.transform).transform);
        Add<PlayerQuestUi>(playerQuestPf, "questDescription", Text("PlayerQuestDescription", playerQuestPf.transform),
            "CanCompleteQuest", Image("PlayerQuestCanComplete", playerQuestPf.transform, Art("QuestCanComplete"), false).transform);
        Engine.MakePrefab(playerQuestPf);
        var completePf = Obj("QuestComplete");
        Text("QuestCompleteBounty", Obj("QuestCompleteBountyBox", completePf.transform).transform);
        Text("QuestCompleteName", Obj("QuestCompleteNameBox", completePf.transform).transform);
        Engine.MakePrefab(completePf);

        // Crafting table and personal chest (the player's cave)
        var craftingUi = Obj("CraftingUi", Canvas, false).transform;
        var recipePf = Button("RecipeButton", null, null);
        Text("RecipeText", recipePf.transform);
        Engine.MakePrefab(recipePf.gameObject);
        var crafting = Add<CraftingTable>(TownBox(Obj("CraftingTable", new Vector3(1, -1)), 0.5f, true, "CraftingTable"),
            "PressETo", Text("PressECrafting", Canvas, "Press E to craft", false).transform, "UiObject", craftingUi,
            "BrokenInfo", Text("CraftingBroken", craftingUi, "The table is broken: use a repair hammer").transform,
            "RecipesHolder", Obj("RecipesHolder", craftingUi).transform, "RecipeUiPf", recipePf.transform);
        var chestUi = Obj("PersonalChestUi", Canvas, false).transform;
        Text("PersonalChestTitle", chestUi, "Personal chest");
        var chest = Add<PersonalPlayerChest>(TownBox(Obj("PersonalChest", new Vector3(1.8f, -1)), 0.5f, true, "PersonalChest"),
            "PressETo", Text("PressEChest", Canvas, "Press E to open the chest", false).transform, "UiObject", chestUi,
            "SlotsContainer", Obj("ChestSlots", chestUi).transform);
        // Hands the chest to GameManager's personalPlayerChest field.
        Set(game, "personalPlayerChest", chest);

        // QuestsManager receives both tables: questTable is the quest table and its field named
        // table is the crafting table.
        var quests = Add<QuestsManager>(Obj("QuestsManager"), "UiQuestsHolder", Obj("PlayerQuestHolder", Canvas).transform,
            "PlayerUiQuestPf", playerQuestPf.transform, "QuestCompletePf", completePf.transform, "questTable", table,
            "CanCompleteQuestMarker", Image("QuestCanCompleteMarker", Canvas, Art("QuestCanComplete"), false).transform,
            "QuestCompleteHolder", Obj("QuestCompleteHolder", Canvas).transform, "NoQuestsAvailableError", noQuests.transform,
            "table", crafting);
        // Built after quests exists, because the button's listener is the method TryCompleteQuest
        // bound to that instance.
        Text("CompleteQuestText", Button("CompleteQuestButton", questsUi, quests.TryCompleteQuest).transform, "Complete quest");

        // The shop (Eestab): upgrade slots
        TownUpgradeSlot("UpgradeSlot1", new Vector3(-1, 1));
        TownUpgradeSlot("UpgradeSlot2", new Vector3(-1.6f, 1));
        TownNpc("Eestab", new Vector3(-1.3f, 1.6f), 1, "Eestab: Hold E on an upgrade to buy it.");

        // Reset NPC and class change NPC
        var resetUi = Obj("ResetUi", Canvas, false).transform;
        Text("ResetInfo", resetUi, "Reset your skills and stats?");
        // The reset NPC gets a 0.5 box instead of TownNpc's default 0.3; its ResetNpc component is
        // added below.
        var resetNpc = TownNpc("ResetNpc", new Vector3(-1, -1), 2, "Want a fresh start?", 0.5f);
        var changeUi = Obj("ChangeClassUi", Canvas, false).transform;
        // The class change util is created before ResetNpc so it can be passed in as
        // changePlayerClass. Set then gives it the ResetNpc as npc, closing the two-way link.
        var change = Add<ChangePlayerClassUtil>(TownBox(Obj("ChangeClassNpc", new Vector3(-1.8f, -1)), 0.5f, true, "ChangeClassNpc"),
            "Costs", Text("ChangeClassCost", changeUi), "CurrentAnima", Text("ChangeClassAnima", changeUi), "playerClassChangeUi", changeUi);
        var reset = Add<ResetNpc>(resetNpc, "PressETo", Text("PressEReset", Canvas, "Press E to talk", false).transform,
            "UiObject", resetUi, "changePlayerClass", change);
        Set(change, "npc", reset);
        Text("ResetButtonText", Button("ResetButton", resetUi, reset.ResetPlayer).transform, "Reset");
        Text("ChangeClassButtonText", Button("ChangeClassButton", changeUi, change.ChangeClass).transform, "Change class");
        // The lambda passes true, which the plain method-group buttons above cannot do.
        Text("StopChangeClassButtonText", Button("StopChangeClassButton", changeUi, () => change.StopChangeClass(true)).transform, "Keep class");

        // Resources (Tool.which: 0 pickaxe, 1 axe, 2 hoe): ten of each, as Iwan's first quests ask
        for (int i = 0; i < 10; i++)
        {
            // For i from 0 to 9, x = 2.6 + 0.5·i, so the rows run from 2.6 to 7.1 (i = 9). The
            // names repeat for all ten.
            TownResource("StoneResource", new Vector3(2.6f + i * 0.5f, 0.6f), 0, Item.Itemtype.Stone, env.ResourceStone);
            TownResource("TreeResource", new Vector3(2.6f + i * 0.5f, 0), 1, Item.Itemtype.Wood, env.ResourceTree);
            // The herb row's sprite array puts HerbFarmed first, then both blue herb arts.
            TownResource("BlueHerbResource", new Vector3(2.6f + i * 0.5f, -0.6f), 2, Item.Itemtype.BlueHerb,
                new[] { env.HerbFarmed, env.ResourceHerbBlue[0], env.ResourceHerbBlue[1] });
        }

        // Water: modules of animated tiles
        var water = TownBox(Obj("Water", new Vector3(0, -3.5f)), 0.5f, true, "Water", 1.5f);
        var module = Obj("WaterModule", water.transform).transform;
        for (int i = 1; i <= 2; i++)
        {
            // x = i·0.8 − 1.2 gives −0.4 for i = 1 and 0.4 for i = 2. Obj sets the world position
            // after parenting, so these are world coordinates.
            var tile = Obj("WaterTile" + i, new Vector3(i * 0.8f - 1.2f, -3.5f), module);
            tile.AddComponent<SpriteRenderer>().sprite = Art("Water");
            tile.AddComponent<Animator>();
        }
        // Added after both tiles exist under the module.
        water.AddComponent<WaterAnimController>();

        // Bestiary
        var bestiaryPf = Image("BestiaryEnemy", null, Art("QuestionMark")).gameObject;
        Engine.MakePrefab(bestiaryPf);
        // Fourteen enemy sprites, Enemy0 to Enemy13.
        Add<EnemiesCollectedManager>(Obj("Bestiary", Canvas), "allEnemiesList", TownArts("Enemy", 14), "EnemyHolderPf", bestiaryPf.transform);

        // Portal to the dungeon
        var portal = TownBox(Obj("DungeonPortal", new Vector3(0, 2)), 0.4f, false, "Portal");
        Obj("DungeonArrival", DungeonArrival, portal.transform);
        portal.AddComponent<Portal>();

        // Big dungeon: the portal (needs a RitualKey) and the ritual arena
        var ritualPortal = TownBox(Obj("RitualPortal", new Vector3(-2.6f, 0)), 0.4f, false, "RitualPortal");
        // The big-dungeon portal's arrival point is its child, set at world (0, 20) in the arena.
        Obj("RitualArrival", new Vector3(0, 20), ritualPortal.transform);
        ritualPortal.AddComponent<BigDungeonPortal>();
        var ritualUi = Obj("RitualUi", Canvas, false).transform;
        Text("RitualTitle", ritualUi, "Ritual");
        // The timer text starts at 30.
        Text("RitualTimer", ritualUi, "30");
        var lootUi = Obj("RitualLootUi", Canvas, false).transform;
        var arena = Obj("RitualArena", new Vector3(0, 21));
        // Parented to the arena but placed at town coordinates, since Obj applies world positions
        // after parenting.
        Obj("RitualExitPoint", new Vector3(-2.6f, -0.6f), arena.transform);
        var enemy = TownBox(Obj("RitualEnemy", new Vector3(0, 22), arena.transform), 0.5f, false, "RitualEnemy");
        // The ritual enemy starts with its collider off.
        enemy.GetComponent<Collider2D>().enabled = false;
        // Unlike the dungeon portal, the leave portal is a trigger.
        TownBox(Obj("RitualLeavePortal", new Vector3(-1, 20), arena.transform), 0.4f, true, "Portal");
        // The manager is created first so the enemy can get it as bdM. Set then gives the manager
        // its thisEnemy.
        var manager = Add<BigDungeonManager>(arena, "BigDungeonUi", ritualUi, "LootUi", lootUi,
            "pressEToPort", Text("PressEToLeave", Canvas, "Press E to leave", false).transform);
        var bigEnemy = Add<BigDungeonEnemy>(enemy, "bdM", manager,
            "UiLootState", Image("RitualLootState", lootUi, Art("Stone"), false).transform);
        Set(manager, "thisEnemy", bigEnemy);
    }

    static Sprite[] TownArts(string name, int count)
    {
        // Sprites are named name + index, from name0 to name(count−1). A count of 0 gives an empty
        // array.
        var arts = new Sprite[count];
        for (int i = 0; i < count; i++) arts[i] = Art(name + i);
        return arts;
    }

    // A sprite and a box collider of that size (width: the size unless given).
    static GameObject TownBox(GameObject go, float size, bool trigger, string art, float width = 0)
    {
        // The sprite is the art of the given name. TownNpc passes the NPC's own name here.
        go.AddComponent<SpriteRenderer>().sprite = Art(art);
        var box = go.AddComponent<BoxCollider2D>();
        // Any width of 0 or less falls back to size, giving a square; the Water object passes 1.5
        // for a 1.5 by 0.5 box.
        box.size = new Vector2(width > 0 ? width : size, size);
        box.isTrigger = trigger;
        // Returns the same object so callers can chain AddComponent or use it as a parent.
        return go;
    }

    // An NPC with its talk trigger and speech bubble.
    static GameObject TownNpc(string name, Vector3 position, int npcId, string speech, float size = 0.3f)
    {
        var npc = TownBox(Obj(name, position), size, true, name);
        // The speech bubble is an inactive text under the NPC.
        Add<SpeechBubbleTrigger>(npc, "npcId", npcId, "speechBubble", Text(name + "Speech", npc.transform, speech, false).transform);
        return npc;
    }

    static void TownUpgradeSlot(string name, Vector3 position) =>
        TownBox(Obj(name, position), 0.3f, true, "UpgradeSlot").AddComponent<UpgradeSlot>();

    static void TownResource(string name, Vector3 position, int which, Item.Itemtype type, Sprite[] sprites)
    {
        // Each resource gets its own Item of the given type.
        var item = new Item();
        item.SetItem(type);
        // Resources use non-trigger 0.3 boxes, so they block the player.
        TownBox(Obj(name, position), 0.3f, false, name).AddComponent<Resource>().SetResource(which, item, sprites);
    }
}
