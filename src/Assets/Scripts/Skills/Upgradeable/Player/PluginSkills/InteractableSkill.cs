/*
 * Represents a skill the player binds to a key. SetUiAbility stores the UI slot and key and marks
 * the skill active, and RemoveUiAbility clears them again. getPosition turns the bound key into a
 * slot index. Activating the skill hands it to the skills manager.
 */
using UnityEngine;

public class InteractableSkill  : Skill
{

    protected int Cooldown;
    protected UiAbility setAbility;
    public Sprite thisSprite;
    protected KeyCode _keyCode;

    public bool isSet()
    {
        // Binding is judged by the stored UiAbility reference, not by isActive.
        return setAbility != null;
    }
    public int getPosition()
    {
        int toReturn = -1;
        // Q gives 0, Space gives 1, X gives 2 and R gives 3. Any other key, including the cleared
        // value 0, leaves -1.
        switch (_keyCode)
        {
            case KeyCode.Q:
                toReturn = 0;
                break;
            case KeyCode.Space:
                toReturn = 1;
                break;
            case KeyCode.X:
                toReturn = 2;
                break;
            case KeyCode.R:
                toReturn = 3;
                break;
        }
        return toReturn;
    }

    protected override bool isInteractable()
    {
        return true;
    }
    protected override void ActivateThis(bool fromLoad)
    {
        skillsManager.SetInteractableSkill(this);
    }
    public void SetUiAbility(UiAbility uiAbility, KeyCode _keyCode)
    {
        isActive = true;
        this.setAbility = uiAbility;
        this._keyCode = _keyCode;
    }
    public void RemoveUiAbility()
    {

        isActive = false;
        setAbility = null;
        // Resetting the key to 0 makes getPosition return -1 until the skill is bound again.
        _keyCode = 0;
    }
    public Sprite GetAbilitySprite()
    {
        return thisSprite;
    }
    public int getCooldown()
    {
        return Cooldown;
    }
}
