/*
 * Shows a floating enchant label under each enemy that raises Enemy.enchanted. Each event spawns a
 * UI prefab as a child of this manager and attaches a UiController. The controller fills the
 * label's text and keeps it trailing the enemy until that enemy is gone.
 */
using Unity.VisualScripting;
using UnityEngine;

public class EnchantManager : MonoBehaviour
{
    [SerializeField] private Transform enchantUiPf;
    private void Awake()
    {
        Enemy.enchanted += InitEnchant;
    }

    private void OnDestroy()
    {
        Enemy.enchanted -= InitEnchant;
    }

    private void InitEnchant(Transform enemy, string whichEnchant, Color enchantColor)
    {
        // AddComponent runs the new UiController's Awake immediately, so its text field is already
        // found when SetController is called.
        Instantiate(enchantUiPf, transform).AddComponent<UiController>().SetController(enemy, whichEnchant, enchantColor);
    }
}

class UiController : MonoBehaviour
{
    Transform HoldingObject;
    TMPro.TextMeshProUGUI text;

    bool active = false;
    private void Awake()
    {
        text = transform.GetChild(0).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
    }

    public void SetController(Transform enemy, string whichEnchant, Color enchantColor)
    {
        HoldingObject = enemy;
        text.text = whichEnchant;
        text.color = enchantColor;
        active = true;
        transform.position = new Vector3(HoldingObject.position.x, HoldingObject.position.y - 0.1f);
    }

    private void Update()
    {
        if (!active) return;
        // Destroy only takes effect at the end of the frame, so the second check returns before
        // the missing enemy's position is read.
        if (HoldingObject == null)
            Destroy(gameObject);
        if (HoldingObject == null) return;
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(HoldingObject.position.x, HoldingObject.position.y - 0.1f), Time.deltaTime);
        // The label moves at most Time.deltaTime units per frame, about 0.017 at 60 fps. If the
        // enemy gets 0.2 or more ahead, the label snaps back under it.
        if (Vector2.Distance(transform.position, new Vector3(HoldingObject.position.x, HoldingObject.position.y - 0.1f)) >= 0.2f)
        {
            transform.position = new Vector3(HoldingObject.position.x, HoldingObject.position.y - 0.1f);
        }
    }
}
