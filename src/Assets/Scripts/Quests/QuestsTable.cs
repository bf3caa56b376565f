/*
 * Runs a quest board the player opens with E while standing inside its 2D trigger. Entering the
 * trigger shows a prompt, E toggles the board panel, Tab or Escape close it, and leaving the
 * trigger hides both. Opening the board locks player shooting through GameManager, and closing it
 * unlocks shooting. Quests go into four fixed UI slots, and each quest's Id is set to its slot
 * index so RemoveQuestFromTable can find that slot later.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestsTable : MonoBehaviour
{
    public bool isActive = false;

    bool canPressE = false;
    bool isRepaired = false;
    [SerializeField]
    Transform QuestsTableUi;
    [SerializeField]
    Transform PressETo;
    [SerializeField]
    Transform QuestTableUiPf;
    [SerializeField]
    Transform QuestContainer;

    private const int MaxQuests = 4;

    /// <summary>
    /// Slot array in which a null entry marks a free slot.
    /// </summary>
    public UiTableQuest[] Quest = new UiTableQuest[MaxQuests];
    
    public void AddQuestToTable(Quest quest)
    {
         UiTableQuest uiTable= Instantiate(QuestTableUiPf, QuestContainer).GetComponent<UiTableQuest>();
        // Takes the first null slot, so with slots 0 and 1 filled the quest gets slot and Id 2.
        for (int i = 0; i < MaxQuests; i++)
        {
            if (Quest[i] == null)
            {
                Quest[i] = uiTable;
                quest.Id = i;
                uiTable.SetQuest(quest);
                break;
            }
        }
    }
    public void RemoveQuestFromTable(int id)
    {
        Quest[id].DeleteQuest();
        Quest[id] = null;
    }

    private void Awake()
    {
        // Sets isRepaired at startup, because Update ignores all input until it is true.
        ActivateTable();
    }

    public void ActivateTable()
    {
        isRepaired = true;
        PressETo.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = "Press E To open Mission Table";
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            canPressE = true;
            PressETo.gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            canPressE = false;
            PressETo.gameObject.SetActive(false);
            if (isActive)
            {
                GameManager.instance.LockShoot(false);
                QuestsTableUi.gameObject.SetActive(false);
                isActive = false;
            }
        }
    }

    void OnChange(bool isActive)
    {
        // Receives the current state and stores its opposite, so each call flips the board between
        // open and closed.
        this.isActive = !isActive;
        if (this.isActive)
        {
            GameManager.instance.LockShoot(true);
        }
        else
        {
            GameManager.instance.LockShoot(false);
        }
        PressETo.gameObject.SetActive(!this.isActive);
        QuestsTableUi.gameObject.SetActive(this.isActive);
    }

    private void Update()
    {
        if (!isRepaired)
        {
            return;
        }
        if (!canPressE)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            OnChange(isActive);
            return;
        }


        // Reached only when E was not pressed. OnChange with isActive true closes the board, so
        // Tab and Escape can close it but never open it.
        if (isActive)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                OnChange(isActive);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnChange(isActive);
                return;
            }
        }
    }
}
