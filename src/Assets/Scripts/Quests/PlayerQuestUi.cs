using TMPro;
using UnityEngine;

// On PlayerUiQuestPf, the player's quest tracker (QuestsManager writes the name into child 0/0).
public class PlayerQuestUi : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI questDescription;
    [SerializeField] private Transform CanCompleteQuest;

    private Quest thisQuest;

    public void SetQuest(Quest quest)
    {
        thisQuest = quest;
        questDescription.text = quest.QuestDescription;
    }

    private void Update()
    {
        CanCompleteQuest.gameObject.SetActive(thisQuest.checkIfCanComplete(true));
    }
}
