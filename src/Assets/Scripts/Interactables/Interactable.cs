/*
 * Base class for objects the player activates by holding E. Entering the trigger registers the
 * object with the shared InteractableUi and enables purchasing. Update tracks Shift and Ctrl and
 * starts the Action coroutine when E is pressed on the currently selected entry. It fills the
 * slider while E is held and cancels everything if E is released early. When the hold completes,
 * OnInteract runs once, shiftMod times with Shift, or 100 times with Ctrl. Subclasses override
 * SetInteractable and OnInteract, and leaving the trigger unregisters the object.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Interactable : MonoBehaviour
{
    /// <summary>
    /// Added per second while holding. With FillTimer at 1 second, the slider reaches about 0.989
    /// just as Action fires.
    /// </summary>
    protected float FillAmount = 0.989f;
    protected float FillTimer = 1f;

    //get and set lvl logics
    public int LvLNeeded { get; set; }

    //Entire interact logic to have only one interact per frame


    protected bool isInteractChange()
    {
        return this.interactChanged;

    }
    /// <summary>
    /// Must be started with StartCoroutine. It stops the shared upgrade audio one second later.
    /// </summary>
    protected IEnumerator AudioReset()
    {



        yield return new WaitForSeconds(1f);
        AudioManager.Instance.UpgradeAudio.Stop();
    }






    /// <summary>
    /// Negative shiftMod values are sentinels. -3 waits until the attack speed modifier reaches
    /// 1.0, and -2 waits until the player level reaches LvLNeeded; both then become 10 and recurse
    /// to show the hint. -1 hides the hint panel, and any other value shows it. For example, with
    /// shiftMod -2, LvLNeeded 5 and level 5, the hint reads "Hold Shift for 10".
    /// </summary>
    protected void changeShiftMod()
    {
        if(shiftMod == -3)
        {
            // The modifier is compared as a percentage. A modifier of 0.99 gives 99, which is
            // below 100, so shiftMod stays -3.
            if (100 <= (PlayerStats.getAttackSpeedMod() * 100))
           {
                this.shiftMod = 10;
                changeShiftMod();
            }
            return;
        }

        if (this.shiftMod == -2)
        {
            if(LvLNeeded <= PlayerStats.getLvL())
            {
                this.shiftMod = 10;
                changeShiftMod();
            }
            return;
        }


        if (this.shiftMod == -1)
        {
            if (this.shiftModText == null) return;
            this.shiftModText.transform.parent.gameObject.SetActive(false);
            return;
        }


        if (this.shiftModText != null)
        {

            this.shiftModText.transform.parent.gameObject.SetActive(true);
            this.shiftModText.text = "Hold Ctrl for 100\nHold Shift for " + this.shiftMod;

        }


    }

    protected void changeInteract()
    {
        this.interactChanged = true;
    }


    protected void ResetInteractable()
    {
        this.interactChanged = false;
    }

    /// <summary>
    /// True on upgrade 10, 20 and so on. Zero is excluded, since 0 % 10 is also 0.
    /// </summary>
    protected bool everyTenthUpgrade()
    {
        return (this.upgradeCount % 10) == 0 && this.upgradeCount != 0;
    }



    //all references for logic
    protected int interactableUiId;

    protected InteractableUi InteractableUi;



    protected Coroutine lastCoroutine;



    /// <summary>
    /// Awake Method to set some basic variables 
    /// </summary>
    protected virtual void Awake()
    {
        // -1 marks this object as not registered with InteractableUi. It is set back to -1 on
        // exit.
        this.interactableUiId = -1;

        this.isHoldingInteractButton = false;

        this.canPurchase = false;
        // Requires a SpriteRenderer. EmptySprite keeps the sprite the object starts with.
        this.thisSprite = GetComponent<SpriteRenderer>();
        this.EmptySprite = this.thisSprite.sprite;

    }

    protected bool isHoldingInteractButton;

    protected Image slider;
    protected PlayerStats PlayerStats;

    protected SpriteRenderer thisSprite;
    protected Sprite EmptySprite;


    protected bool canPurchase;
    protected PlayerInventory playerInventory;
    protected bool interactChanged;
    protected int upgradeCount;
    protected int upgradedPriceAmount;

    protected int shiftMod = 10;
    protected bool shiftDown = false;
    protected TextMeshProUGUI shiftModText;
    private bool ctrlDown = false;



    protected virtual void Start()
    {
        this.shiftModText = GameManager.instance.shiftModifiableText;
        playerInventory = GameManager.instance.Player.GetComponent<PlayerInventory>();

        slider = GameManager.instance.InteractESlider;


        this.InteractableUi = GameManager.instance.InteractableUi;
        this.PlayerStats = GameManager.instance.Player.GetComponent<PlayerStats>();
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player" )
        {
            // If any reference is still missing when the player arrives, all are fetched again,
            // taking inventory and stats from the entering collider.
            if(this.playerInventory == null || this.slider == null || this.InteractableUi == null || this.PlayerStats == null)
            {
                playerInventory = col.GetComponent<PlayerInventory>();
                slider = GameManager.instance.InteractESlider;
                this.InteractableUi = GameManager.instance.InteractableUi;
                this.PlayerStats = col.GetComponent<PlayerStats>();
            }

            SetInteractable();
            changeShiftMod();
            this.canPurchase = true;
        }
    }

    protected virtual void SetInteractable()
    {

        // Registers a placeholder entry. The returned id is what CompareInteractable and
        // RemoveInteractable use later.
        this.interactableUiId = this.InteractableUi.SendInteractable("??????????", 0, 0);
    }

    protected virtual void OnInteract()
    {

        
    }



    /// <summary>
    /// The hold flag makes Update grow the slider. Only if the coroutine survives FillTimer without
    /// E being released does any OnInteract run.
    /// </summary>
    private IEnumerator Action()
    {

        this.isHoldingInteractButton = true;
        yield return new WaitForSeconds(FillTimer);

        this.isHoldingInteractButton = false;

        if (this.ctrlDown)
        {

            // Ctrl takes precedence over Shift: 99 calls in the loop plus 1 after it make 100.
            for(int i = 0; i < 99; i++ )
            {
                OnInteract();
            }
            OnInteract();




            // The hint is refreshed because OnInteract may have changed shiftMod.
            changeShiftMod();
            slider.fillAmount = 0;


            yield break;
        }


        if(this.shiftDown)
        {
                // Shift gives shiftMod-1 loop calls plus the final one, so 10 gives 10 calls. A
                // negative shiftMod runs the loop zero times and gives a single call.
                for(int i = 0; i < (this.shiftMod-1); i++)
                {
                    OnInteract();
                }
            
        }
        OnInteract();

        

        changeShiftMod();

        slider.fillAmount = 0;

    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            this.InteractableUi.RemoveInteractable(this.interactableUiId);
            this.canPurchase = false;
            this.interactableUiId = -1;
            // Stopping an unfinished hold prevents OnInteract from firing after the player has
            // left.
            if (this.lastCoroutine != null)
            {
                StopCoroutine(this.lastCoroutine);
                this.isHoldingInteractButton = false;
                this.slider.fillAmount = 0;
            }
        }
    }

    protected virtual void Update()
    {


        // Shift and Ctrl state comes from key-down and key-up edges and is kept in fields for
        // Action to read.
        if(Input.GetKeyDown(KeyCode.LeftShift))
        {
            this.shiftDown = true;
        }

        if(Input.GetKeyUp(KeyCode.LeftShift))
        {
            this.shiftDown = false;
        }



        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            this.ctrlDown = true;
        }

        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            this.ctrlDown = false;
        }



        if (canPurchase)
        {
            // Only the interactable the UI currently selects responds to E, so overlapping
            // interactables do not start together.
            if (this.InteractableUi.CompareInteractable(this.interactableUiId) && Input.GetKeyDown(KeyCode.E))
            {
                this.lastCoroutine = StartCoroutine(Action());
            }
        }


        if (this.isHoldingInteractButton)
        {
            // Grows once per frame, scaled by frame time. Image.fillAmount itself stays within 0
            // to 1.
            slider.fillAmount += FillAmount * Time.deltaTime;
        }

        if (this.lastCoroutine != null)
        {
            // Releasing E before FillTimer elapses cancels the hold without any OnInteract and
            // clears the slider.
            if (Input.GetKeyUp(KeyCode.E))
            {
                StopCoroutine(this.lastCoroutine);
                this.isHoldingInteractButton = false;
                slider.fillAmount = 0;
                this.canPurchase = true;
            }
        }
    }
}
