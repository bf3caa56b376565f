/*
 * The base for a skill-tree entry tied to an upgrade button. SetSkill wires the button: it adds
 * SkillUtil for hover tooltips, hooks clicks to UpgradeThis, writes the "level/max" label, tints
 * it by availability, and calls ActivateThis(true) when restoring a nonzero level. UpgradeThis
 * checks availability, the max level and a skill point. It then raises the level, activates the
 * skill on the first level, runs OnUpgrade, rechecks all skills and fires the static upgraded
 * event. Subclasses override the virtual name, tooltip, max and activation hooks.
 */
using System.Collections.Generic;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//script always on button
//needs to be standalone script
public class Skill : MonoBehaviour, IResetable
{
    private Button parentButton;
    private TextMeshProUGUI thisButtonText;
    protected Transform Player;
    protected PlayerStats Playerstats;
    //upgrades
    protected int whichUpgrade;
    /// <summary>
    /// DeactivateThis clears it, and the shown subclasses' Update methods do nothing while it is
    /// false.
    /// </summary>
    protected bool isActive;
    /// <summary>
    /// isMaxxed and UpgradeThis compare against this, while the label uses getMaxUpgrades(), so
    /// subclasses set both to the same value.
    /// </summary>
    protected int MaxUpgrades = 10;
    public int Id;
    protected SkillsManager skillsManager;
    protected virtual bool isInteractable()
    {
        return false;
    }
    public bool isSkilled()
    {
        return whichUpgrade > 0;
    }
    public bool isMaxxed()
    {
        return whichUpgrade == MaxUpgrades;
    }
    public void SetSkill(int Id, SkillsManager manager, Button thisButton, int whichUpgrade)
    {
        this.whichUpgrade = whichUpgrade;
        parentButton = thisButton;
        parentButton.AddComponent<SkillUtil>().SetHover(this);
        parentButton.onClick.AddListener(UpgradeThis);
        // The label text is expected on the button's first child.
        thisButtonText = parentButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        skillsManager = manager;
        thisButtonText.text = whichUpgrade.ToString() + "/" + getMaxUpgrades().ToString();
        this.Id = Id;
        CheckIfCanBeUpgraded();
        // Restored levels activate with fromLoad true, while a fresh unlock in UpgradeThis passes
        // false.
        if (whichUpgrade != 0)
        {
            ActivateThis(true);
        }
    }
    private void Awake()
    {
        whichUpgrade = 0;
        // GameManager.instance and a PlayerStats on its Player must exist when this component
        // wakes.
        this.Player = GameManager.instance.Player;
        Playerstats = this.Player.GetComponent<PlayerStats>();
    }
    public int getUpgradedCount()
    {
        return whichUpgrade;
    }
    public void CheckIfCanBeUpgraded()
    {
        if (!skillsManager.canBeUpgraded(Id))
        {
            // Skills that can't be upgraded are drawn at 35% opacity.
            parentButton.image.color = new Color(1f, 1f, 1f, .35f);
        }
        else
        {
            parentButton.image.color = new Color(1f, 1f, 1f, 1f);
        }
    }
    public delegate void UpgradedEvent();
    /// <summary>
    /// The event is static, so every SkillUtil hears an upgrade of any skill.
    /// </summary>
    public static event UpgradedEvent upgraded;
    private void UpgradeThis()
    {

        if (!skillsManager.canBeUpgraded(Id))
        {
            skillsManager.CantBeUpgradedError();
            return;
        }
        if (whichUpgrade == MaxUpgrades)
        {
            skillsManager.AlreadyMaxUpgradedError();
            return;
        }
        // One skill point is asked for, and on failure the level stays unchanged.
        if (!Playerstats.TrySkillUpgrade(1))
        {
            skillsManager.NotEnoughSkillPoints();
            return;
        }
        //can unlock
        whichUpgrade++;
        // Activation happens only on the step from 0 to 1, and later levels only run OnUpgrade.
        if (whichUpgrade == 1)
        {
            ActivateThis(false);
        }
        thisButtonText.text = whichUpgrade.ToString() + "/" + getMaxUpgrades().ToString();
        OnUpgrade();
        // It runs after the new level is stored, so the manager's checks see it.
        skillsManager.CheckAll();
        upgraded?.Invoke();
    }
    protected virtual void OnUpgrade()
    { }
    protected virtual int getMaxUpgrades()
    {
        return 10;
    }
    protected virtual void ActivateThis(bool fromLoad)
    { }
    protected void DeactivateThis()
    {
        isActive = false;
    }
    public virtual string getName()
    {
        return "Basic Skill";
    }
    public virtual string getToolTipUpgrade()
    {
        return "";
    }
    public virtual string getToolTip()
    {
        return "No toolTip";
    }
    public void ResetThis()
    {
        // The level and label drop to 0 and the skill deactivates; the button tint is left as it
        // was.
        whichUpgrade = 0;
        thisButtonText.text = whichUpgrade.ToString() + "/" + getMaxUpgrades().ToString();
        DeactivateThis();
    }
    public void StandartStats()
    {
    }
    public ToolTipInformation getToolTipInfo()
    {
        // At level 0 the tooltip carries no upgrade line.
        if (whichUpgrade == 0)
        {
            return new ToolTipInformation(getName(), new List<string>(), getToolTip(), -1);
        }

        string name = getName();
        List<string> secondLine = new();
        secondLine.Add(getToolTipUpgrade());
        return new ToolTipInformation(name, secondLine, getToolTip(), -1);
    }
}

//just makes tooltip
internal class SkillUtil : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Transform toolTip;
    private Skill skill;
    private void Awake()
    {
        // It subscribes here and unsubscribes in OnDestroy, so the static event keeps no handler
        // of a destroyed object.
        Skill.upgraded += ResetToolTip;
    }
    public void SetHover(Skill thisSkill)
    {
        skill = thisSkill;
    }
    public void ResetToolTip()
    {
        // It rebuilds only while a tooltip reference is held, so an upgrade clicked while hovering
        // shows the new text.
        if (toolTip == null)
        {
            return;
        }
        toolTip = ToolTipManager.Instance.initToolTipForAbility(skill.getToolTipInfo());
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (skill == null)
        {
            return;
        }
        toolTip = ToolTipManager.Instance.initToolTipForAbility(skill.getToolTipInfo());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (skill == null)
        {
            return;
        }
        ToolTipManager.Instance.stopToolTip(toolTip);
    }
    private void OnDestroy()
    {
        Skill.upgraded -= ResetToolTip;
    }
}
