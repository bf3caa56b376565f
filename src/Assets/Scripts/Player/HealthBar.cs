using TMPro;
using UnityEngine;
using UnityEngine.UI;

// On the player object, next to PlayerStats (the player's health, shown on the health bar UI).
public class HealthBar : MonoBehaviour, IResetable
{
    [SerializeField] private Image healthFill;
    [SerializeField] private TextMeshProUGUI healthText;

    public delegate void OnPlayerDeath(int whichDeath);
    public static event OnPlayerDeath OnDeath; //GameManager.instance.whichDeath: 1 inside the big dungeon

    private float damageTaken; //health = max health - damageTaken, so it moves with the max health
    /// <summary>
    /// locked holds until UnlockPlayerGetDmg, and lockedUntil holds for a time. Damage is possible
    /// only when both are clear.
    /// </summary>
    private bool locked;
    private float lockedUntil;
    private Vector3 townPosition;

    private void Start()
    {
        townPosition = transform.position; //the game starts in town
        RefreshBar();
    }

    private int Health()
    {
        // Rounded up, so a remaining 0.3 health shows as 1 and the player is dead only at 0 or
        // below.
        return Mathf.CeilToInt(GetComponent<PlayerStats>().getMaxHealth() - damageTaken);
    }

    public void Heal(int amount)
    {
        damageTaken = Mathf.Max(0, damageTaken - amount);
        TextFeedback.Instance.InitFeedback(amount, "Health", gameObject, true, false, ColorAssets.Instance.HealColor);
        RefreshBar();
    }

    //No damage taken while locked
    public void LockPlayerGetDmg(float seconds)
    {
        // Max, so a shorter lock never cuts a longer running one short.
        lockedUntil = Mathf.Max(lockedUntil, Time.time + seconds);
    }

    public void LockPlayerGetDmg()
    {
        locked = true;
    }

    public void UnlockPlayerGetDmg()
    {
        locked = false;
    }

    public bool CanGetDmg()
    {
        return !locked && Time.time >= lockedUntil;
    }

    //Damage after defense and shield (PlayerStats.takeDamage)
    public void GetDmg(float dmg, bool canDie)
    {
        damageTaken += dmg;
        TextFeedback.Instance.InitFeedback(Mathf.CeilToInt(dmg), "Health", gameObject, false, false, ColorAssets.Instance.PlayerDamageColor);
        if (Health() <= 0)
        {
            if (canDie)
            {
                Die();
                return;
            }
            // A blow that may not kill leaves exactly 1 health: with max health 50, damageTaken
            // becomes 49.
            damageTaken = GetComponent<PlayerStats>().getMaxHealth() - 1;
        }
        RefreshBar();
    }

    //Comes back with full health: in town, or where he is inside the big dungeon (the ritual fails, its portal leads out)
    private void Die()
    {
        int whichDeath = GameManager.instance.whichDeath;
        damageTaken = 0;
        // With whichDeath 1 the player stays where he is; every other death takes him back to
        // where he started.
        if (whichDeath != 1)
        {
            transform.position = townPosition;
            AnimationUi.Instance.InitUiPopUp("You died!", "You woke up in town.");
        }
        RefreshBar();
        OnDeath?.Invoke(whichDeath);
    }

    //A reset starts the player over with full health (a lower max health would leave the damage taken above it)
    public void ResetThis()
    {
        damageTaken = 0;
        RefreshBar();
    }

    public void StandartStats()
    {
    }

    public void RefreshBar()
    {
        int maxHealth = GetComponent<PlayerStats>().getMaxHealth();
        healthFill.fillAmount = (float)Health() / maxHealth;
        healthText.text = Health() + "/" + maxHealth;
    }
}
