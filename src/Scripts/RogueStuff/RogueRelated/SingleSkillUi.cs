/*
 * A skill slot in the UI: hovering shows the held skill's tooltip and leaving hides it, and
 * pressing it assigns the skill through SkillsSetManager.
 */
using UnityEngine;
public class SingleSkillUi : MonoBehaviour
{
    public InteractableSkill SkillInHere { get; set; }
    private Transform toolTip;
    private void OnMouseEnter()
    {
        toolTip = ToolTipManager.Instance.initToolTipForAbility(SkillInHere.getToolTipInfo());
    }
    private void OnMouseExit()
    {
        if(toolTip == null)
        {
            return;
        }
        ToolTipManager.Instance.stopToolTip(toolTip);
    }

    public void PushedButtonOnThis()
    {
        SkillsSetManager.instance.SetAbility(SkillInHere);
    }
}
