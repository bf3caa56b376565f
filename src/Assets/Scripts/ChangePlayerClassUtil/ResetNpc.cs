using UnityEngine;

// On the reset NPC in town: E opens UiObject, whose reset button calls ResetPlayer.
// A reset sets back everything IResetable and opens the class change (ChangePlayerClassUtil) to the player.
public class ResetNpc : Table, ILoadSave
{
    [SerializeField] private ChangePlayerClassUtil changePlayerClass;

    private int resets;

    public int getResets()
    {
        return resets;
    }

    public void ResetPlayer()
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>(true))
        {
            if (behaviour is IResetable resetable) resetable.ResetThis();
        }
        resets++;
        changePlayerClass.isActive = true;
        onExit();
    }

    public void LoadData(DataToLoadSave data)
    {
        resets = data.Resets;
    }

    public void SaveData(ref DataToLoadSave data)
    {
        data.Resets = resets;
    }
}
