/*
 * Completes when the player's inventory holds woodNeeded Wood items; DeliverItems counts them and,
 * unless only tracking, takes them out.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// Deliver woodNeeded wood to the quests table
[DataContract]
public class CollectWoodQuest : Quest
{
    [DataMember]
    private int woodNeeded;

    public CollectWoodQuest(string _questName, string _questDescription, List<Item> _questBountyList, int woodNeeded) : base(_questName, _questDescription, _questBountyList)
    {
        this.woodNeeded = woodNeeded;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        // With woodNeeded 0 the count loop never runs and the quest completes with nothing taken.
        return DeliverItems(Item.Itemtype.Wood, woodNeeded, forTracking);
    }
}
