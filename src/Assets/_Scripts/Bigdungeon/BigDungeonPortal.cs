/*
 * Lets a player who touches this object with a RitualKey in their inventory pass through it. The
 * key's slot is emptied, projectiles are cleared, the static onEnter listeners are notified,
 * GameManager's whichDeath is set to 1, and the player is moved to the first child's position.
 * Without a key, red feedback text appears instead.
 */
using UnityEngine;

/*
 this ones dirt simple honestly. just enters bigdungeon, the script should just be used on one object.
 */
public class BigDungeonPortal : MonoBehaviour
{

    public delegate void OnBigPortalEnter();
    /// <summary>
    /// Static, so subscribers hear entries through any instance; it is null when nobody has
    /// subscribed, hence the check before invoking.
    /// </summary>
    public static event OnBigPortalEnter onEnter;

    Transform PortLocation;
    bool canEnter = false;

    private void Awake()
    {
        PortLocation = transform.GetChild(0);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            var colors = ColorAssets.Instance;
            int index = -1;
            PlayerInventory _playerInv = col.gameObject.GetComponent<PlayerInventory>();
            // A result of -1 is treated as "no key", and any other result is the slot index passed
            // to RemoveItemAtSlot below.
            index = _playerInv.containsItem(new Item { itemType = Item.Itemtype.RitualKey }, new System.Collections.Generic.List<int>());
            if (index != -1)
            {
                canEnter = true;
            }
            if (canEnter)
            {
                _playerInv.RemoveItemAtSlot(index, true);
                GameManager.instance.destroyAllProjectiles();
                if (onEnter != null)
                {
                    onEnter();
                }
                GameManager.instance.whichDeath = 1;
                col.transform.position = PortLocation.position;
                // Resetting canEnter means the next collision must find a key again.
                canEnter = false;
            }
            else
            {
                TextFeedback.Instance.InitFeedback(0, "Can only enter with a dungeon key!", gameObject
                    , false, false, Color.red);
            }
        }
    }
}
