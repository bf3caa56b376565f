/*
 * Base for tables the player opens with E. The trigger shows the prompt, and E toggles UiObject
 * and the shooting lock. Tab or Escape close the table while it is open, and leaving while open
 * closes it. SetInfo is an empty hook for subclasses.
 */
using TMPro;
using UnityEngine;

public class Table : MonoBehaviour
{
    [SerializeField] private Transform PressETo;
    [SerializeField] protected Transform UiObject;




    public bool isActive = false;

    private bool canPressE = false;

    public virtual void SetInfo()
    {

    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            this.canPressE = true;
            this.PressETo.gameObject.SetActive(canPressE);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            this.canPressE = false;
            this.PressETo.gameObject.SetActive(canPressE);

            if (this.isActive) onExit();
        }
    }

    /// <summary>
    /// Takes the current state and flips it. For example, passing false opens the UI, hides the
    /// prompt and locks shooting.
    /// </summary>
    private void OnChange(bool isActive)
    {
        this.isActive = !isActive;

        GameManager.instance.LockShoot(this.isActive);

        this.PressETo.gameObject.SetActive(!this.isActive);
        this.UiObject.gameObject.SetActive(this.isActive);
    }
    private void Update()
    {
        // All keys are ignored unless the player is inside the trigger.
        if (!canPressE) return;

        if (Input.GetKeyDown(KeyCode.E))
        {
            OnChange(isActive);
            return;
        }

        if (this.isActive)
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

    /// <summary>
    /// Closes the UI and unlocks shooting but leaves the prompt hidden, since the player has left.
    /// </summary>
    public void onExit()
    {
        this.UiObject.gameObject.SetActive(false);
        this.isActive = false;
        GameManager.instance.LockShoot(false);
    }


}
