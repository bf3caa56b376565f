/*
 * Counts boss deaths reported by the static Enemy.died event while IsActive is set, and completes
 * once bossesKilled reaches bossesNeeded. The handler is attached in the constructor and again
 * after loading, because deserialization does not run the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// Kill bossesNeeded bosses while this quest is the active one
[DataContract]
public class KillBossesQuest : Quest
{
    [DataMember]
    private int bossesNeeded;
    [DataMember]
    private int bossesKilled;

    public KillBossesQuest(string _questName, string _questDescription, List<Item> _questBountyList, int bossesNeeded) : base(_questName, _questDescription, _questBountyList)
    {
        this.bossesNeeded = bossesNeeded;
        Enemy.died += CountKill;
    }

    [OnDeserialized]
    private void OnLoad(StreamingContext context)
    {
        Enemy.died += CountKill;
    }

    private void CountKill(bool isBoss)
    {
        if (IsActive && isBoss) bossesKilled++;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        if (bossesKilled < bossesNeeded) return false;
        // Only a real completion detaches the handler; the tracker's per-frame checks leave it
        // counting.
        if (!forTracking) Enemy.died -= CountKill;
        return true;
    }
}
