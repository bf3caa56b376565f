/*
 * Queues main panels and pop-ups and shows them one after another from a single coroutine. Each
 * Init method wraps its arguments in a UiToShow and calls Enqueue, which starts ShowQueued only
 * when the showing flag is clear. The coroutine drains the queue, fills either the pop-up or the
 * main panel, holds it for popUpTime or uiTime seconds, then hides it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// On the Game scene's UI canvas: the panels that tell the player something new (with title, text and icon)
// and the small pop-ups (errors, notes). A panel asked for while one shows waits its turn.
public class AnimationUi : MonoBehaviour
{
    public static AnimationUi Instance { get; private set; }

    [SerializeField] private Transform uiPanel;
    [SerializeField] private TextMeshProUGUI uiTitle;
    [SerializeField] private TextMeshProUGUI uiText;
    [SerializeField] private Image uiIcon;
    [SerializeField] private Transform unlockedBanner; // "UNLOCKED!" over the panel
    [SerializeField] private Transform popUpPanel;
    [SerializeField] private TextMeshProUGUI popUpTitle;
    [SerializeField] private TextMeshProUGUI popUpText;
    [SerializeField] private float uiTime = 5f;
    [SerializeField] private float popUpTime = 2f;

    private class UiToShow
    {
        public string title;
        public string text;
        public Sprite icon;
        public bool unlocked;
        public bool popUp;
    }

    private readonly Queue<UiToShow> queued = new Queue<UiToShow>();
    private bool showing;

    private void Awake()
    {
        Instance = this;
    }

    public void InitUi(string title, string text, Sprite icon)
    {
        Enqueue(new UiToShow { title = title, text = text, icon = icon, unlocked = true });
    }

    public void InitUiWithoutUnlocked(string title, string text, Sprite icon)
    {
        Enqueue(new UiToShow { title = title, text = text, icon = icon, unlocked = false });
    }

    public void InitUiPopUp(string title, string text)
    {
        Enqueue(new UiToShow { title = title, text = text, popUp = true });
    }

    private void Enqueue(UiToShow ui)
    {
        queued.Enqueue(ui);
        // The flag stops a second coroutine from starting. A request that arrives during a show is
        // picked up by the running loop's next pass.
        if (!showing) StartCoroutine(ShowQueued());
    }

    private IEnumerator ShowQueued()
    {
        showing = true;
        while (queued.Count > 0)
        {
            UiToShow ui = queued.Dequeue();
            Transform panel = ui.popUp ? popUpPanel : uiPanel;
            if (ui.popUp)
            {
                popUpTitle.text = ui.title;
                popUpText.text = ui.text;
            }
            else
            {
                uiTitle.text = ui.title;
                uiText.text = ui.text;
                uiIcon.sprite = ui.icon;
                // The banner is set for every main panel, so a panel without it clears the banner
                // left by the previous one.
                unlockedBanner.gameObject.SetActive(ui.unlocked);
            }
            panel.gameObject.SetActive(true);
            // With the default times, a main panel and a pop-up queued together show for 5 and
            // then 2 seconds, about 7 seconds in all.
            yield return new WaitForSeconds(ui.popUp ? popUpTime : uiTime);
            panel.gameObject.SetActive(false);
        }
        showing = false;
    }
}
