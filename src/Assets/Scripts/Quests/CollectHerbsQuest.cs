using System.Collections.Generic;
using System.Runtime.Serialization;

// Deliver herbsNeeded herbs of one colour to the quests table
[DataContract]
public class CollectHerbsQuest : Quest
{
    [DataMember]
    private int herbsNeeded;
    [DataMember]
    private int whichHerb; // 0 blue, 1 red, 2 yellow, 3 orange

    public CollectHerbsQuest(string _questName, string _questDescription, List<Item> _questBountyList, int herbsNeeded, int whichHerb) : base(_questName, _questDescription, _questBountyList)
    {
        this.herbsNeeded = herbsNeeded;
        this.whichHerb = whichHerb;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        return DeliverItems(Item.Itemtype.BlueHerb + whichHerb, herbsNeeded, forTracking);
    }
}
