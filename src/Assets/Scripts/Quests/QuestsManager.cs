using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Owns the quest table, the single quest the player is tracking, the completion popups and the
/// saved quest state.
/// </summary>
public class QuestsManager : MonoBehaviour, ILoadSave
{
    [SerializeField]
    private Transform UiQuestsHolder;
    [SerializeField]
    private Transform PlayerUiQuestPf;
    [SerializeField]
    private Transform QuestCompletePf;
    [SerializeField]
    private QuestsTable questTable;
    PlayerInventory _inventory;
    [SerializeField]
    private Transform CanCompleteQuestMarker;
    [SerializeField]
    private Transform QuestCompleteHolder;
    private const int MaxQuests = 4;
    [SerializeField]
    private Transform NoQuestsAvailableError;

    Transform activeQuestobject;

    Quest activeQuest;
    //For now this is how many quests the player did. 
    int QuestsDone = 0;

    [SerializeField]
    CraftingTable table;

    bool loaded;

    public static QuestsManager Instance { get; private set; }

    public delegate void OnQuestComplete();
    public static event OnQuestComplete completedQuest;

    /// <summary>
    /// Quests is the number of quests completed so far. Counts 0, 3, 4, 5, 7 and 8 add fixed
    /// quests. From 7 on, random quests are also added to fill the table.
    /// </summary>
    private void QuestsManaging(int Quests)
    {
        List<Item> bounties = new List<Item>();
        foreach (Item item in LootManager.instance.collectableItems)
        {

            if (item.itemType == Item.Itemtype.ChestMod)
            {
                item.SetItem(Item.Itemtype.ChestMod);
            }
            if (item.itemType == Item.Itemtype.ExtraStatsHolder)
            {
                item.SetItem(Item.Itemtype.ExtraStatsHolder);
            }
            if (item.itemType == Item.Itemtype.PotionStash)
            {
                item.SetItem(Item.Itemtype.PotionStash);
            }
            bounties.Add(item);
        }

        switch (Quests)
        {
            case 0:
                string StartQuestName = "Into the dark side";
                string StartQuestDescription = "Go through the portal in town and enter the dungeon";
                addQuest(new StartQuest(StartQuestName, StartQuestDescription, getRandomBounty(bounties)));

                string IwanQuestName = "Meet Iwan";
                string IwanQuestDescription = "Talk to Iwan at the quests table";
                List<Item> IwanBountyList = new List<Item>();
                IwanBountyList.Add(new Item { itemType = Item.Itemtype.CraftingTableRepairHammer });
                IwanBountyList.Add(new Recipe(CraftingTable.GlobalRecipes[0].Item1, CraftingTable.GlobalRecipes[0].Item2));
                addQuest(new TalkToNpcQuest(IwanQuestName, IwanQuestDescription, IwanBountyList, 0));

                string ShopQuestName = "Visit Eestab";
                string ShopQuestDescription = "Talk to Eestab at his shop";
                List<Item> ShopBountyList = new List<Item>();
                ShopBountyList.Add(new Weapon(1, 0, 9, 0));
                ShopBountyList.Add(new Weapon(1, 0, 10, 0));
                ShopBountyList.Add(new Weapon(1, 0, 11, 0));
                addQuest(new TalkToNpcQuest(ShopQuestName, ShopQuestDescription, ShopBountyList, 1));

                string ResetQuestName = "A fresh start";
                string ResetQuestDescription = "Talk to the reset npc in town";
                addQuest(new TalkToNpcQuest(ResetQuestName, ResetQuestDescription, getRandomBounty(bounties), 2));
                break;
            case 3:
                string QuestName = "Mining for Iwan";
                string QuestDescription = "Mine 10 stones and deliver them to the quests table";
                List<Item> questBountyList = new List<Item>();
                questBountyList.Add(new Recipe(CraftingTable.GlobalRecipes[1].Item1, CraftingTable.GlobalRecipes[1].Item2));

                addQuest(new MiningQuest(QuestName, QuestDescription, questBountyList, 10, 0));
                break;
            case 4:
                string QuestName1 = "Wood cutting for Iwan";
                string QuestDescription1 = "Get 10 wood and deliver them to the quests table";
                List<Item> questBountyList1 = new List<Item>();
                questBountyList1.Add(new Recipe(CraftingTable.GlobalRecipes[2].Item1, CraftingTable.GlobalRecipes[2].Item2));

                addQuest(new CollectWoodQuest(QuestName1, QuestDescription1, questBountyList1, 10));
                break;
            case 5:
                string QuestName2 = "Collect Herb for Iwan";
                string QuestDescription2 = "Get 10 blue herbs and deliver them to the quests table";
                List<Item> questBountyList2 = new List<Item>();
                questBountyList2.Add(new Recipe(CraftingTable.GlobalRecipes[3].Item1, CraftingTable.GlobalRecipes[3].Item2));

                addQuest(new CollectHerbsQuest(QuestName2, QuestDescription2, questBountyList2, 10, 0));
                break;
            case 7:
                addQuest(new KillEnemiesQuest("Kill enemies", "Kill 50 Enemies while this quest is active", getRandomBounty(bounties), 50));
                break;

            case 8:
                addQuest(new KillBossesQuest("Kill Bosses", "Kill 10 Bosses while this quest is active", getRandomBounty(bounties), 10));
                break;
            default:
                break;
        }


        // QuestsInTable is counted after the fixed quest for this count has been added, so the
        // random fill only uses the slots that are left.
        if (Quests >= 7)
        {
            int QuestsInTable = 0;
            for (int i = 0; i < questTable.Quest.Length; i++)
            {
                if (questTable.Quest[i] != null)
                {
                    QuestsInTable++;
                }
            }
            int QuestsLeftToMake;
            // Random.Range with ints excludes the maximum. An empty table gets 1 to 3 quests. With
            // 2 quests already in the table, 0 or 1 is added. A full table gets Range(0, 0), which
            // is 0.
            if (QuestsInTable == 0)
            {
                QuestsLeftToMake = UnityEngine.Random.Range(1, MaxQuests - QuestsInTable);
            }
            else
            {
                QuestsLeftToMake = UnityEngine.Random.Range(0, MaxQuests - QuestsInTable);
            }

            // Unused recipes join the reward pool only for random quests, after the fixed quests
            // have taken their rewards.
            foreach (Tuple<string, List<Item>> recipe in table.GetRecipesNotUsed())
            {
                bounties.Add(new Recipe(recipe.Item1, recipe.Item2));
            }

            for (int i = 0; i < QuestsLeftToMake; i++)
            {
                // Range(0, 6) yields 0 to 5, so default is never reached. It shares the mining
                // branch.
                switch (UnityEngine.Random.Range(0, 6))
                {
                    case 0:
                        // The target is 10 to 19, because the upper bound is exclusive.
                        int woodCount = UnityEngine.Random.Range(10, 20);
                        addQuest(new CollectWoodQuest("Wood cutting for Iwan", "Get " + woodCount + " wood and deliver them to the quests table", getRandomBounty(bounties), woodCount));
                        break;
                    case 1:
                        int herbCount = UnityEngine.Random.Range(10, 20);
                        addQuest(new CollectHerbsQuest("Collect Herb for Iwan", "Get " + herbCount + " blue herbs and deliver them to the quests table", getRandomBounty(bounties), herbCount, 0));
                        break;
                    case 2:
                        int enemyCount = UnityEngine.Random.Range(10, 20);
                        addQuest(new KillEnemiesQuest("Kill enemies", "Kill " + enemyCount + " Enemies while this quest is active", getRandomBounty(bounties), enemyCount));
                        break;

                    case 3:
                        int bossCount = UnityEngine.Random.Range(10, 20);
                        addQuest(new KillBossesQuest("Kill Bosses", "Kill " + bossCount + " Bosses while this quest is active", getRandomBounty(bounties), bossCount));
                        break;
                    case 4:
                        int upgradeCount = UnityEngine.Random.Range(10, 20);
                        addQuest(new BuyQuest("Arm yourself", "Go to any Shop and buy yourself " + upgradeCount + " Upgrades!", getRandomBounty(bounties), upgradeCount));
                        break;
                    case 5:
                    default:
                        int stoneCount = UnityEngine.Random.Range(10, 20);
                        addQuest(new MiningQuest("Mining for Iwan", "Mine " + stoneCount + " stones and deliver them to the quests table", getRandomBounty(bounties), stoneCount, 0));
                        break;
                }
            }

        }
    }

    /// <summary>
    /// Picks 0 to 5 rewards, so the result can be empty and can hold the same item more than once.
    /// The source list must be non-empty whenever a pick happens, because indexing an empty list
    /// throws.
    /// </summary>
    private List<Item> getRandomBounty(List<Item> itemsToGetBountyFrom)
    {
        List<Item> returnList = new List<Item>();
        int max = UnityEngine.Random.Range(0, 6);
        for (int i = 0; i < max; i++)
        {
            returnList.Add(itemsToGetBountyFrom[UnityEngine.Random.Range(0, itemsToGetBountyFrom.Count)]);

        }
        return returnList;
    }

    /// <summary>
    /// The event is static, so leaving the handler attached would keep calling into a destroyed
    /// manager.
    /// </summary>
    private void OnDestroy()
    {
        UiTableQuest.OnQuestClicked -= addQuestToPlayer;

    }

    private void Awake()
    {
        // Whichever manager runs Awake last becomes Instance.
        Instance = this;
        UiTableQuest.OnQuestClicked += addQuestToPlayer;
        // The error stays visible until addQuest places the first quest.
        NoQuestsAvailableError.gameObject.SetActive(true);
    }
    private void Start()
    {
        _inventory = GameManager.instance.Player.GetComponent<PlayerInventory>();
        // When LoadData ran before Start, the starting quests are skipped, so saved quests are not
        // duplicated.
        if (!loaded) QuestsManaging(0);
    }
    public void addQuest(Quest quest)
    {
        questTable.AddQuestToTable(quest);
        NoQuestsAvailableError.gameObject.SetActive(false);

    }

    /// <summary>
    /// This assumes quest.Id is the slot index that AddQuestToTable used. Clicked raises
    /// OnQuestClicked, which runs addQuestToPlayer a second time.
    /// </summary>
    public void addQuestAndSelectIt(Quest quest)
    {
        addQuest(quest);
        addQuestToPlayer(quest);
        questTable.Quest[quest.Id].Clicked();
    }
    private void Update()
    {
        if (activeQuest == null)
        {
            CanCompleteQuestMarker.gameObject.SetActive(false);
            return;
        }

        if (activeQuest.checkIfCanComplete(true))
        {
            CanCompleteQuestMarker.gameObject.SetActive(true);
            return;
        }
        CanCompleteQuestMarker.gameObject.SetActive(false);

    }

    /// <summary>
    /// Order matters here. The counter is raised before the event fires and before
    /// QuestsManaging(QuestsDone), so the new count picks the next fixed quest. For example, the
    /// third completion adds the mining quest.
    /// </summary>
    public void TryCompleteQuest()
    {
        if (activeQuest == null)
        {
            return;
        }

        if (!activeQuest.checkIfCanComplete(false))
        {
            return;
        }
        foreach (Item item in activeQuest.QuestBountyList)
        {
            _inventory.AddItem(item);

        }
        questTable.RemoveQuestFromTable(activeQuest.Id);
        // The argument is evaluated now, before activeQuest is cleared below, so the popup gets
        // the finished quest.
        StartCoroutine(QuestCompleteAnimation(activeQuest));
        QuestsDone++;
        completedQuest?.Invoke();
        activeQuest = null;
        // The error is shown before QuestsManaging runs. addQuest hides it again if any quest gets
        // added.
        int emptySlots = 0;
        for (int i = 0; i < MaxQuests; i++)
        {
            if (questTable.Quest[i] == null)
            {
                emptySlots++;
            }
        }
        if (emptySlots == MaxQuests)
        {
            NoQuestsAvailableError.gameObject.SetActive(true);
        }


        // The field is not cleared here. Unity's == treats a destroyed object as null, so the
        // check in addQuestToPlayer still passes.
        Destroy(activeQuestobject.gameObject);
        QuestsManaging(QuestsDone);

    }
    List<Quest> queuedCompletes = new List<Quest>();
    Transform lastCompletedPf;
    /// <summary>
    /// Only one popup is shown at a time. Completions that arrive meanwhile are queued and replayed
    /// after the current popup's 5 seconds.
    /// </summary>
    IEnumerator QuestCompleteAnimation(Quest quest)
    {
        if (lastCompletedPf != null)
        {
            Debug.Log("Addedquest");
            queuedCompletes.Add(quest);
            yield break;
        }
        lastCompletedPf = Instantiate(QuestCompletePf, QuestCompleteHolder);
        lastCompletedPf.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = quest.getBountyText();
        lastCompletedPf.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = quest.QuestName;
        yield return new WaitForSeconds(5f);
        // A quest replayed from the queue stays in it while it is shown and is removed here.
        // Without this, the replay would repeat forever.
        if (queuedCompletes.Contains(quest))
        {
            queuedCompletes.Remove(quest);
        }
        Destroy(lastCompletedPf.gameObject);
        lastCompletedPf = null;
        if (queuedCompletes.Count > 0)
        {
            // The newest queued completion is shown first.
            StartCoroutine(QuestCompleteAnimation(queuedCompletes[queuedCompletes.Count - 1]));
        }
    }

    /// <summary>
    /// Only one quest is tracked at a time. Every other table entry is deactivated and the previous
    /// player UI is replaced.
    /// </summary>
    private void addQuestToPlayer(Quest quest)
    {
        if (activeQuestobject != null)
        {
            Destroy(activeQuestobject.gameObject);
        }
        foreach (UiTableQuest uiQuest in questTable.Quest)
        {
            if (uiQuest == null)
            {
                continue;
            }
            if (uiQuest.thisQuest != quest)
            {
                uiQuest.Deactivate();
            }
        }

        activeQuest = quest;
        activeQuestobject = Instantiate(PlayerUiQuestPf, UiQuestsHolder);
        activeQuestobject.GetComponent<PlayerQuestUi>().SetQuest(quest);
        activeQuestobject.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = quest.QuestName;

    }

    /// <summary>
    /// If several saved quests are marked active, the last one ends up tracked, because each
    /// selection deactivates the others.
    /// </summary>
    public void LoadData(DataToLoadSave data)
    {
        loaded = true;
        QuestsDone = data.QuestsDone;
        for (int i = 0; i < data.questList.Count; i++)
        {
            if (data.questList[i].IsActive)
            {
                addQuestAndSelectIt(data.questList[i]);
            }
            else
            {
                addQuest(data.questList[i]);
            }
        }
        // Emptied once the quests have been handed to the table.
        data.questList.Clear();
    }

    /// <summary>
    /// Empty slots are skipped, so slot positions are not kept. The active quest is restored from
    /// each quest's IsActive flag.
    /// </summary>
    public void SaveData(ref DataToLoadSave data)
    {
        data.questList.Clear();
        data.QuestsDone = QuestsDone;

        for (int i = 0; i < questTable.Quest.Length; i++)
        {
            if (questTable.Quest[i] == null)
            {
                continue;
            }
            data.questList.Add(questTable.Quest[i].thisQuest);
        }
    }
}
