/*
 * Lets the player place unlocked skills into four ability slots. SetAbility stores the picked
 * skill and opens the slot-choice panel; SetSkill or RemoveSkill then act on that stored skill,
 * and StopUi clears it and closes the panel, so a skill must be picked before either is called.
 * Slot indexes 0 to 3 bind the keys Q, Space, X and R.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillsSetManager : MonoBehaviour
{
    [SerializeField]
    private Transform changeToUi;
    private InteractableSkill currentSkill;
    [SerializeField]
    private Transform RemoveButton;
    public UiAbility[] Skills = new UiAbility[4];
    /// <summary>
    /// Assigned in Awake, so it points at the last instance that woke.
    /// </summary>
    public static SkillsSetManager instance { get; private set; }
    public void close()
    {
        StopUi();
    }
    public void info()
    {
        AnimationUi.Instance.InitUiWithoutUnlocked("Set Ability Section", "You can set abilities that you unlocked by left clicking them and choosing the button you want them on, you can have 4 abilities at once!", ItemAssets.Instance.QuestionMark);
    }
    private void Awake()
    {
        instance = this;
    }
    public void SetAbility(InteractableSkill skill)
    {
        currentSkill = skill;
        // The remove button is hidden only for a skill that is in no slot; StopUi shows it again
        // for the next pick.
        if (!currentSkill.isSet())
        {
            RemoveButton.gameObject.SetActive(false);
        }
        changeToUi.gameObject.SetActive(true);
    }
    public void SetSkill(int whichButton)
    {
        if (currentSkill == null)
        {
            throw new System.Exception("Something went wrong with putting the skill here!");
        }
        // Empties the target slot first so any skill already there is detached before the new one
        // moves in.
        Skills[whichButton].ResetThis();
        // A skill already in another slot is taken out of it, so one skill never fills two slots.
        if (currentSkill.isSet())
        {
            Skills[currentSkill.getPosition()].ResetThis();
        }
        KeyCode k;
        switch (whichButton)
        {
            case 0:
                k = KeyCode.Q;
                break;
            case 1:
                k = KeyCode.Space;
                break;
            case 2:
                k = KeyCode.X;
                break;
            case 3:
                k = KeyCode.R;
                break;
            default:
                throw new System.Exception("Cant use this button: " + whichButton);
        }
        Skills[whichButton].SetAbility(currentSkill);
        currentSkill.SetUiAbility(Skills[whichButton], k);
        // A freshly assigned slot starts on cooldown.
        Skills[whichButton].SetOnCooldown();
        StopUi();
    }
    private void StopUi()
    {
        currentSkill = null;
        changeToUi.gameObject.SetActive(false);
        RemoveButton.gameObject.SetActive(true);
    }
    public void RemoveSkill()
    {
        // A position of -1 means the skill is in no slot; returning here leaves the panel open.
        if (currentSkill.getPosition() == -1) { return; }
        Skills[currentSkill.getPosition()].ResetThis();
        currentSkill.RemoveUiAbility();
        StopUi();
    }
}
