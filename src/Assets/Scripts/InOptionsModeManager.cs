using UnityEngine;

// On the options manager object in the Game scene; OptionsUi is the options menu, hidden until Escape opens it.
public class InOptionsModeManager : MonoBehaviour
{
    public static InOptionsModeManager Instance { get; private set; }

    public delegate void OnOptionsOpen();
    public static event OnOptionsOpen paused;
    public delegate void OnOptionsClose();
    public static event OnOptionsClose continued;

    [SerializeField] private Transform OptionsUi;

    private bool isLocked; // no options mode while a challenge needs the player (red light, big dungeon)
    private bool inOptionsMode;

    private void Awake()
    {
        Instance = this;
        OptionsUi.gameObject.SetActive(false);
    }

    public void LockOptions(bool locked)
    {
        isLocked = locked;
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape)) return;
        SkillsManager skillTree = FindObjectOfType<SkillsManager>();
        if (skillTree != null && skillTree.isActiveNow()) return; // Escape closes the open skill tree instead

        if (isLocked)
        {
            AudioManager.Instance.ErrorAudio.PlayOneShot(AudioManager.Instance.PlayerCantEscSound);
            return;
        }
        ChangeOptionsMode(!inOptionsMode);
    }

    // Pauses the game and shows the options, or the other way round
    private void ChangeOptionsMode(bool active)
    {
        inOptionsMode = active;
        OptionsUi.gameObject.SetActive(active);
        GameManager.instance.lockAll(active);

        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (!(behaviour is IPausable pausable)) continue;
            if (active) pausable.OnPause();
            else pausable.OnContinue();
        }

        if (active)
        {
            AudioManager.Instance.PlayBackgroundClip(AudioManager.Instance.OptionsModeBG);
            paused?.Invoke();
        }
        else
        {
            AudioManager.Instance.PlayLastBackgroundClip();
            continued?.Invoke();
        }
    }
}
