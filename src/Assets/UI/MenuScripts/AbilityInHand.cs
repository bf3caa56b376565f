/*
 * The slot's own image shows the held ability's sprite. The child image is a cooldown overlay that
 * drains from full to empty as the cooldown passes. The cooldown starts from the
 * WeaponAbility.cooldown event and is ticked down in Update. Hovering shows a tooltip for the held
 * ability.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//Class for the ui slot showing the ability in hand and its cooldown
class AbilityInHand : MonoBehaviour
{
    private Item item;
    private Sprite Empty;
    private Image thisImage;
    private Image CdImage;
    private UIPlayerInventory UiInventory;
    private bool onCooldown = false;
    private float currentCooldown;
    private float startCoolDown;
    private Transform toolTip;

    public void SetItem(Item item)
    {
        this.item = item;
        this.thisImage.enabled = true;
        this.thisImage.sprite = item.GetSprite();
    }

    public void EmptyHand()
    {
        this.item = null;
        // Clearing the cooldown means an emptied slot shows no leftover overlay.
        SetOffCooldown();
        this.thisImage.sprite = this.Empty;
        this.thisImage.enabled = false;
    }

    private void SetOnCooldown(float coolDown)
    {
        // Drives the fill ratio. For example, a 4-second cooldown shows 0.75 after 1 second.
        this.startCoolDown = coolDown;
        this.CdImage.fillAmount = 1;
        this.currentCooldown = coolDown;
        this.onCooldown = true;
    }

    private void SetOffCooldown()
    {
        this.onCooldown = false;
        this.CdImage.fillAmount = 0;
    }

    private void Update()
    {
        if (this.onCooldown)
        {


            // Runs before the decrement, so the overlay turns off on the frame after the remaining
            // time reaches zero or below.
            if (this.currentCooldown <= 0)
            {
                SetOffCooldown();
                return;
            }

            this.currentCooldown -= Time.deltaTime;

            this.CdImage.fillAmount = this.currentCooldown / this.startCoolDown;


        }
    }

    private void Awake()
    {
        // The first child holds the cooldown overlay image.
        this.CdImage = transform.GetChild(0).GetComponent<Image>();
        this.CdImage.fillAmount = 0;
        this.thisImage = GetComponent<Image>();
    }

    private void Start()
    {
        WeaponAbility.cooldown += SetOnCooldown;
        this.UiInventory = GameManager.instance.UiInventory;
        // The initial sprite is kept so EmptyHand can restore it.
        this.Empty = GetComponent<Image>().sprite;
    }

    private void OnDestroy()
    {
        WeaponAbility.cooldown -= SetOnCooldown;
    }

    private void OnMouseEnter()
    {
        if (this.item == null) return;

        // The tooltip uses WeaponAbilityToolTip's first value as a single-entry line list and its
        // second value as the next argument. The reference is kept so OnMouseExit can close it.
        this.toolTip = ToolTipManager.Instance.initToolTipForAbility(new ToolTipInformation(
            this.item.GetName(), new List<string>() { this.item.WeaponAbilityToolTip().Item1 }, 
            this.item.WeaponAbilityToolTip().Item2, -1)
            );
    }

    private void OnMouseExit()
    {
        if (this.item == null) return;
        // No tooltip is closed if none was opened, for example when the pointer entered while the
        // hand was empty.
        if (this.toolTip == null) return;
        ToolTipManager.Instance.stopToolTip(this.toolTip);
    }

}
