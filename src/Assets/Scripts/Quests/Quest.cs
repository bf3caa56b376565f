using System.Collections.Generic;
using System.Runtime.Serialization;

// A quest on the quests table; the save keeps it (with its kind) in DataToLoadSave.questList
[DataContract]
[KnownType(typeof(StartQuest))]
[KnownType(typeof(TalkToNpcQuest))]
[KnownType(typeof(MiningQuest))]
[KnownType(typeof(CollectWoodQuest))]
[KnownType(typeof(CollectHerbsQuest))]
[KnownType(typeof(KillEnemiesQuest))]
[KnownType(typeof(KillBossesQuest))]
[KnownType(typeof(BuyQuest))]
public abstract class Quest
{
    public int Id; // its place on the quests table
    [DataMember]
    public bool IsActive;
    [DataMember]
    public string QuestName;
    [DataMember]
    public string QuestDescription;
    [DataMember]
    public List<Item> QuestBountyList;

    public Quest(string _questName, string _questDescription, List<Item> _questBountyList)
    {
        QuestName = _questName;
        QuestDescription = _questDescription;
        QuestBountyList = _questBountyList;
    }

    public string getBountyText()
    {
        List<string> names = new List<string>();
        foreach (Item item in QuestBountyList)
        {
            names.Add(item.GetName());
        }
        return string.Join("\n", names);
    }

    // forTracking: only look; else the quest is being completed (delivering quests hand their items over)
    public abstract bool checkIfCanComplete(bool forTracking);

    // True when the player's inventory holds count items of that type; unless only tracking they are taken out of it
    protected bool DeliverItems(Item.Itemtype type, int count, bool forTracking)
    {
        PlayerInventory inventory = GameManager.instance.Player.GetComponent<PlayerInventory>();
        List<int> slots = new List<int>();
        int slot;
        while (slots.Count < count && (slot = inventory.containsItem(new Item { itemType = type }, slots)) != -1)
        {
            slots.Add(slot);
        }
        if (slots.Count < count) return false;

        if (!forTracking)
        {
            foreach (int itemSlot in slots)
            {
                inventory.RemoveItemAtSlot(itemSlot, true);
            }
        }
        return true;
    }
}
