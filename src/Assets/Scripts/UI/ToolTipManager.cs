using TMPro;
using UnityEngine;

// On the Game scene's UI canvas: the tool tips are made in it. One tool tip shows at a time.
public class ToolTipManager : MonoBehaviour
{
    public static ToolTipManager Instance { get; private set; }

    [SerializeField] private Transform toolTipPf; // children: 0 title, 1 lines, 2 body (TextMeshProUGUI)
    [SerializeField] private Transform abilityToolTipPosition; // above the abilities bar

    private Transform currentToolTip;

    private void Awake()
    {
        Instance = this;
    }

    // At the mouse
    public Transform initToolTip(ToolTipInformation info)
    {
        return ShowToolTip(info, Input.mousePosition);
    }

    public Transform initToolTipForAbility(ToolTipInformation info)
    {
        return ShowToolTip(info, abilityToolTipPosition.position);
    }

    public void stopToolTip(Transform toolTip)
    {
        if (toolTip == null) return;
        Destroy(toolTip.gameObject);
    }

    private Transform ShowToolTip(ToolTipInformation info, Vector3 position)
    {
        if (currentToolTip != null) Destroy(currentToolTip.gameObject);

        currentToolTip = Instantiate(toolTipPf, transform);
        currentToolTip.position = position;

        TextMeshProUGUI title = currentToolTip.GetChild(0).GetComponent<TextMeshProUGUI>();
        title.text = info.title;
        if (info.rarity != -1) title.color = ColorAssets.Instance.RarityColorList[info.rarity];
        currentToolTip.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Join("\n", info.lines);
        currentToolTip.GetChild(2).GetComponent<TextMeshProUGUI>().text = info.body;
        return currentToolTip;
    }
}
