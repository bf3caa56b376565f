using System.Collections.Generic;
using System.Runtime.Serialization;

// Deliver stonesNeeded ores of one kind to the quests table
[DataContract]
public class MiningQuest : Quest
{
    [DataMember]
    private int stonesNeeded;
    [DataMember]
    private int whichStone; // 0 stone, 1 iron, 2 purpur, 3 gold ore, 4 emerald

    public MiningQuest(string _questName, string _questDescription, List<Item> _questBountyList, int stonesNeeded, int whichStone) : base(_questName, _questDescription, _questBountyList)
    {
        this.stonesNeeded = stonesNeeded;
        this.whichStone = whichStone;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        return DeliverItems(Item.Itemtype.Stone + whichStone, stonesNeeded, forTracking);
    }
}
