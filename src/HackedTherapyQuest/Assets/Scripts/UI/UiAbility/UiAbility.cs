/*
 * Drives one ability slot in the HUD: the skill icon, a background image that fills up as the
 * cooldown runs, and a whole-second countdown text. SetAbility binds an InteractableSkill and
 * takes its cooldown. SetOnCooldown empties the fill and starts a coroutine chain that counts down
 * once per second, and SetOffCooldown refills the slot when the count reaches zero. Pause and
 * continue events from InOptionsModeManager freeze both the fill in Update and the countdown.
 * ResetThis unbinds the skill and hides the slot.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class UiAbility : MonoBehaviour, IResetable
{
    TextMeshProUGUI thisCooldownText;
    Image backGround;

    Image AbilityIcon;
    private float cooldown;
    private double actualCooldown;
    Coroutine lastCoroutine;

    private bool onPause;

    private bool isActive;
    private bool onCooldown;
    Skill SkillInHere;
    Transform toolTip;

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the static events do not call into a
        // destroyed slot.
        InOptionsModeManager.paused += OnPause;
        InOptionsModeManager.continued += OnContinue;
        isActive = false;
        actualCooldown = 0;
        backGround = transform.GetComponent<Image>();
        // Layout rule: child 0 must carry the icon Image and child 1 the TextMeshProUGUI
        // countdown.
        AbilityIcon = transform.GetChild(0).GetComponent<Image>();
        thisCooldownText = transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        thisCooldownText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true, meaning the ability cannot be used, when the GameManager shoot lock is false
    /// or the game is paused; otherwise returns the real cooldown flag.
    /// </summary>
    public bool getOnCooldown() 
    {
        if (!GameManager.instance.getShootLock())
        {
            return true;
        }
        if (onPause)
        {
            return true;
        }
        return onCooldown;
    }

    void Start()
    {
        // If SetAbility has already activated and filled the slot before Start, the icon is kept;
        // otherwise it is cleared.
        if (isActive)
        {
            return;
        }
        AbilityIcon.sprite = null;
    }

 
    public void SetAbility(InteractableSkill skill)
    {

        // Activating first makes Awake run on a slot that was never active, so its references are
        // set before they are used below.
        gameObject.SetActive(true);
        AbilityIcon.sprite = skill.GetAbilitySprite();
        
        cooldown = skill.getCooldown();
        actualCooldown = cooldown;
        SkillInHere = skill;
        thisCooldownText.text = actualCooldown.ToString();
        isActive = true;
    }

    /// <summary>
    /// Replaces the base cooldown and starts a new cooldown at once.
    /// </summary>
    public void UpgradeAbility(int cooldown)
    {
        this.cooldown = cooldown;
        actualCooldown = cooldown;
        thisCooldownText.text = actualCooldown.ToString();
        SetOnCooldown();
    }



    void Update()
    {
        if (onPause)
        {
            return;
        }
        if (!isActive)
        {
            return;
        }
        if (onCooldown)
        {
            // Refills at 1/cooldown per second: with a cooldown of 5, the fill grows by 0.2 per
            // second and is full after about 5 seconds.
            backGround.fillAmount += (1 / cooldown) * Time.deltaTime;
        }
    }

    public void SetOnCooldown()
    {
        thisCooldownText.gameObject.SetActive(true);
        // Stops the previous chain so two countdowns never decrement the same counter.
        if (lastCoroutine != null) 
        {
            StopCoroutine(lastCoroutine);
        }
        lastCoroutine = StartCoroutine(coolDown());
        onCooldown = true;
        backGround.fillAmount = 0;        
    }
    private void SetOffCooldown() 
    {
        backGround.fillAmount = 1f;
        actualCooldown = cooldown;
        thisCooldownText.text = actualCooldown.ToString();
        thisCooldownText.gameObject.SetActive(false);
        onCooldown = false;
    }

    public void ResetCooldown()
    {
        if (lastCoroutine != null)
        {
            StopCoroutine(lastCoroutine);
        }
        SetOffCooldown();
    }

    /// <summary>
    /// Each run waits one second, decrements unless paused, updates the text, then starts the next
    /// run and stores it in lastCoroutine so it can be stopped. With a cooldown of 3, the count
    /// goes 2, 1, 0 over three seconds, and the next run sees 0 and calls SetOffCooldown. A pause
    /// during the wait skips that second's decrement.
    /// </summary>
    IEnumerator coolDown()
    {
        if (actualCooldown <= 0)
        {
            SetOffCooldown(); 
            yield break;
        }
        yield return new WaitForSeconds(1);

        if(onPause==false)
        {
            actualCooldown--;
        }
        // Formats with no decimals.
        thisCooldownText.text = string.Format("{0:0}", actualCooldown);
        lastCoroutine = StartCoroutine(coolDown());
    }

    void OnMouseEnter()
    {
        // Keeps the returned tooltip so OnMouseExit can close that same one.
        toolTip = ToolTipManager.Instance.initToolTipForAbility(SkillInHere.getToolTipInfo());
    }
    void OnMouseExit()
    {
        if (toolTip == null)
        {
            return;
        }
        ToolTipManager.Instance.stopToolTip(toolTip);
    }

    /// <summary>
    /// Lets the bound skill drop its link to this slot first, then returns the slot to an empty,
    /// hidden state.
    /// </summary>
    public void ResetThis()
    {
        AbilityIcon.sprite = null;
        if (SkillInHere != null)
        {
            ((InteractableSkill)SkillInHere).RemoveUiAbility();
        }
        
        isActive = false;
        onCooldown = false;
        SkillInHere = null;
        backGround.fillAmount = 1;
        thisCooldownText.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void StandartStats()
    {

    }

    private void OnDestroy()
    {
        InOptionsModeManager.paused -= OnPause;
        InOptionsModeManager.continued -= OnContinue;
    }

    void OnPause() 
    {
        onPause = true;
    }
    void OnContinue()
    {
        onPause = false;
    }
}
