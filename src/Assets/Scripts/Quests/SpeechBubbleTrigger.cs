using UnityEngine;

// On an NPC's talk trigger (a trigger collider on the NPC): shows the NPC's speech bubble while the player is near.
public class SpeechBubbleTrigger : MonoBehaviour
{
    [SerializeField] private int npcId; // TalkToNpcQuest names the NPC by it: 0 Iwan (quests table), 1 Eestab (shop), 2 the reset npc
    [SerializeField] private Transform speechBubble;

    public delegate void OnSpeechBubbleTrigger(int npcId);
    public static event OnSpeechBubbleTrigger triggered;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            speechBubble.gameObject.SetActive(true);
            triggered?.Invoke(npcId);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            speechBubble.gameObject.SetActive(false);
        }
    }
}
