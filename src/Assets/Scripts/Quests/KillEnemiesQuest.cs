/*
 * Counts every Enemy.died report, boss or not, while IsActive is set, and completes when
 * enemiesKilled reaches enemiesNeeded.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// Kill enemiesNeeded enemies (bosses too) while this quest is the active one
[DataContract]
public class KillEnemiesQuest : Quest
{
    [DataMember]
    private int enemiesNeeded;
    [DataMember]
    private int enemiesKilled;

    public KillEnemiesQuest(string _questName, string _questDescription, List<Item> _questBountyList, int enemiesNeeded) : base(_questName, _questDescription, _questBountyList)
    {
        this.enemiesNeeded = enemiesNeeded;
        Enemy.died += CountKill;
    }

    [OnDeserialized]
    private void OnLoad(StreamingContext context)
    {
        // A loaded quest skips its constructor, so it subscribes again here; without this, a quest
        // from a save would never count kills.
        Enemy.died += CountKill;
    }

    private void CountKill(bool isBoss)
    {
        if (IsActive) enemiesKilled++;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        if (enemiesKilled < enemiesNeeded) return false;
        // Detach only when completing for real, so repeated tracking checks keep counting.
        if (!forTracking) Enemy.died -= CountKill;
        return true;
    }
}
