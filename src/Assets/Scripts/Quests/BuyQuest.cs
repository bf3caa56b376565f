/*
 * Counts each UpgradeSlot.Upgraded event as a bought upgrade and completes once the count reaches
 * upgradesNeeded; both numbers are serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// Buy upgradesNeeded upgrades at the shops' upgrade slots
[DataContract]
public class BuyQuest : Quest
{
    [DataMember]
    private int upgradesNeeded;
    [DataMember]
    private int upgradesBought;

    public BuyQuest(string _questName, string _questDescription, List<Item> _questBountyList, int upgradesNeeded) : base(_questName, _questDescription, _questBountyList)
    {
        this.upgradesNeeded = upgradesNeeded;
        UpgradeSlot.Upgraded += CountUpgrade;
    }

    [OnDeserialized]
    private void OnLoad(StreamingContext context)
    {
        // Deserialization skips the constructor, so a loaded quest subscribes again here.
        UpgradeSlot.Upgraded += CountUpgrade;
    }

    private void CountUpgrade()
    {
        upgradesBought++;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        if (upgradesBought < upgradesNeeded) return false;
        // A check for tracking only reports; a real completion unsubscribes, so counting stops.
        if (!forTracking) UpgradeSlot.Upgraded -= CountUpgrade;
        return true;
    }
}
