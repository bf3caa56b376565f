/*
 * Quest that can be completed once the player goes through a portal. It listens to Portal.OnEnter,
 * records the first entry in a saved flag and then unsubscribes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract]
public class StartQuest : Quest
{
    [DataMember]
    private bool enteredDungeon = false;

    public StartQuest(string _questName, string _questDescription, List<Item> _questBountyList) : base(_questName, _questDescription, _questBountyList)
    {
        Portal.OnEnter += ChangeEnteredDungeon;
    }

    /// <summary>
    /// Data contract deserialization does not run the constructor, so the subscription is made
    /// again here after loading.
    /// </summary>
    [OnDeserialized]
    private void OnLoad(StreamingContext context) => Portal.OnEnter += ChangeEnteredDungeon;

    private void ChangeEnteredDungeon()
    {
        enteredDungeon = true;
        Portal.OnEnter -= ChangeEnteredDungeon;
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        return enteredDungeon;
    }
}
