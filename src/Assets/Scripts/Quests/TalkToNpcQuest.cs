/*
 * Quest completed by talking to one NPC. It listens to SpeechBubbleTrigger.triggered and ignores
 * events for other NPC ids. On a match it sets a saved flag and unsubscribes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

[DataContract]
public class TalkToNpcQuest : Quest
{
    [DataMember]
    int _npcId;
    [DataMember]
    bool TalkedToNpc;

    public TalkToNpcQuest(string _questName, string _questDescription, List<Item> _questBountyList,int npc_id) : base(_questName, _questDescription, _questBountyList)
    {
        SpeechBubbleTrigger.triggered += ChangeTalkedToNpc;
        _npcId = npc_id;
    }

    /// <summary>
    /// Constructors do not run during data contract deserialization, so the handler is attached
    /// again here.
    /// </summary>
    [OnDeserialized]
    private void OnLoad(StreamingContext context) => SpeechBubbleTrigger.triggered += ChangeTalkedToNpc;

    private void ChangeTalkedToNpc(int _npcId)
    {
        if (this._npcId == _npcId)
        {
            SpeechBubbleTrigger.triggered -= ChangeTalkedToNpc;
            TalkedToNpc = true;
        }
    }

    public override bool checkIfCanComplete(bool forTracking)
    {
        return TalkedToNpc;
    }
}
