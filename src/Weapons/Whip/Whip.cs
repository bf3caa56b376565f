using UnityEngine;

//Damages Enemies for Attacks
public class Whip : MonoBehaviour, IWeapon
{
    public float lastAttack;

    private WeaponParent audioS;
    private bool CanDealDmg;
    private Animator anim;

    /// <summary>
    /// Both this flag and the enabled collider are needed for a hit; both are true only during
    /// WhipAnimation.
    /// </summary>
    private bool canDmg;
    public Transform Visual;
    private Collider2D thisCol;

    private bool isDoubleShot;
    private Coroutine lastAttackAnimation;


    // If Col has IDamagabe theen it will get damaged if its not the player

    //Plays a Visual of the flame for 0.2 second
    //cooldown 0,4

    //If Player has buff Extremehear, every debuffed target recieves double the damage
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Hits are counted on entry only, so each target is hit at most once per attack window
        // unless it leaves and enters again.
        if (col.transform.GetComponent<IDamageable>() != null && canDmg)
        {
            IDamageable _Damagable = col.gameObject.GetComponent<IDamageable>();
            if (_Damagable.isPlayer())
            {
                return; // When its playre abvoid
            }

            bool isDebuffed = false;
            if (col.gameObject.GetComponent<IDebuffable>() != null && col.gameObject.GetComponent<IDebuffable>().HasFlameDebuff())
            {
                isDebuffed = true;
            }

            // A target with the flame debuff takes twice the damage, e.g. getDmg 4 gives 8.
            if (isDebuffed)
            {
                _Damagable.takeDamage(GameManager.instance.Player.GetComponent<PlayerStats>().getDmg(isDoubleShot) * 2, 6, GameManager.instance.Player.GetComponent<PlayerStats>());

            }
            else
            {
                _Damagable.takeDamage(GameManager.instance.Player.GetComponent<PlayerStats>().getDmg(isDoubleShot), 6, GameManager.instance.Player.GetComponent<PlayerStats>());
            }
            // Knockback applies to every hit, with or without the debuff.
            _Damagable.takeKnockBack(transform.position, 1);

        }

    }

    private void Awake()
    {
        audioS = GetComponentInParent<WeaponParent>();
        thisCol = GetComponent<Collider2D>();
        // Kept disabled so nothing is hit outside an attack.
        thisCol.enabled = false;
        anim = transform.GetComponent<Animator>();
        // Attacks raised by DoubleShot go through WhipAttack directly and do not update
        // lastAttack.
        PlayerStats.DoubleShot += WhipAttack;
        Visual = transform.GetChild(0);
        Visual.gameObject.SetActive(false); // Sets it inactive
    }

    public void ChangeLastAttack(float LastAttack)
    {
        lastAttack = LastAttack;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift)) // Makes a preview of the attack arc
        {
            Visual.gameObject.SetActive(true);
        }
        if (Input.GetKeyUp(KeyCode.LeftShift)) // Deactivates the arc again
        {
            Visual.gameObject.SetActive(false);
        }

        // Holding the button attacks again each time the time since lastAttack exceeds
        // GetAttackSpeed(6). It is blocked while the inventory is open or getShootLock() is false.
        if (Input.GetKey(KeyCode.Mouse0) && !GameManager.instance.UiInventory.inventory.opened && Time.time - lastAttack > AttackSpeedCalculator.instance.GetAttackSpeed(6) && GameManager.instance.getShootLock() == true) // Input to attack
        {
            WhipAttack(false);
            lastAttack = Time.time;
        }
    }

    // Checks if the attack was a DoubleShot and plays a animation
    private void WhipAttack(bool isDoubleShot)
    {
        audioS.PlayOneShot(AudioManager.Instance.PlayerSwordSound);
        // The previous animation is stopped so its end cannot switch off the collider in the
        // middle of the new attack.
        if (lastAttackAnimation != null) StopCoroutine(lastAttackAnimation);
        lastAttackAnimation = StartCoroutine(WhipAnimation(isDoubleShot));
    }

    // Activates the animation and makes the whip damage while doing that
    System.Collections.IEnumerator WhipAnimation(bool isDoubleShot)
    {
        canDmg = true;
        thisCol.enabled = true;
        // Stored for OnTriggerEnter2D, which passes it to getDmg for every hit in this window.
        this.isDoubleShot = isDoubleShot;
        anim.SetTrigger("Attack");
        TriggerShake();
        // The two waits keep the collider active for 0.4s in total.
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.1f);
        thisCol.enabled = false;
        canDmg = false;

    }

    // Shakes the collider to make sure its triggered
    void TriggerShake()
    {
        thisCol.offset = new Vector2(thisCol.offset.x + 0.01f, thisCol.offset.y + 0.01f);
        thisCol.offset = new Vector2(thisCol.offset.x - 0.01f, thisCol.offset.y - 0.01f);
    }

    // Discounnects the event
    private void OnDestroy()
    {
        PlayerStats.DoubleShot -= WhipAttack;
    }


    public float GetLastAttack()
    {
        return lastAttack;
    }

    public void DestroyThisComponent()
    {
        // This removes only the component; the GameObject and its collider stay.
        Destroy(this);
    }
}
