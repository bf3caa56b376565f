/*
 * Runs the paid class change offered after contact with the player. Entering the trigger while
 * isActive is set opens the panel, locks the game and prices the change from the NPC's reset
 * count. ChangeClass either pays, saves and moves to the class-choice scene, or closes the panel
 * with a message. The changedClass flag blocks any further change or cancel once payment has gone
 * through. isActive is stored in and restored from the save data, so it controls whether the offer
 * is still available.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ChangePlayerClassUtil : MonoBehaviour, ILoadSave
{
    [SerializeField] private TextMeshProUGUI Costs;
    [SerializeField] private TextMeshProUGUI CurrentAnima;
    [SerializeField] private Transform playerClassChangeUi;
    [SerializeField] private ResetNpc npc;

    public bool isActive = false;

    private int costs;
    private bool changedClass = false;


    private void InitPlayerChangeClass(int currentAnima, int Costs)
    {


        GameManager.instance.lockAll(true);
        this.Costs.text = Costs.ToString();
        this.costs = Costs;
        CurrentAnima.text = "Current Anima:\n" + currentAnima.ToString();
        playerClassChangeUi.gameObject.SetActive(true);
        // Clearing isActive means later entries into the trigger do not reopen the panel until
        // something sets it true again, such as LoadData.
        isActive = false;
    }


    public void ChangeClass()
    {
        // After a successful purchase, further clicks do nothing while the save and scene-change
        // coroutine is running.
        if (this.changedClass) return;

        if (GameManager.instance.playerStats.TryBuyAnima(this.costs))
        {
            StartCoroutine(saveDelay());
            this.changedClass = true;
        }
        else
        {
            // A failed purchase closes the panel with the not-enough-anima message.
            StopChangeClass(false);
        }


    }

    /// <summary>
    /// The game is saved before the class-choice file is deleted. The one-second wait comes between
    /// the save and the deletion and scene load.
    /// </summary>
    private IEnumerator saveDelay()
    {
        SaveLoadManager.Instance.SaveGame();
        yield return new WaitForSeconds(1f);
        System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, GameManager.whichClassFile));
        SceneManager.LoadScene("ChooseAClass");


    }

    public void StopChangeClass(bool hadEnough)
    {
        // Once paid, cancelling is ignored, so the lock stays on until the scene loads.
        if (this.changedClass) return;

        GameManager.instance.lockAll(false);
        playerClassChangeUi.gameObject.SetActive(false);

        if (!hadEnough) TextFeedback.Instance.InitFeedback(0, "You did not change the class because you did not have enough anima!", GameManager.instance.Player.gameObject, false, false, Color.red);
        else TextFeedback.Instance.InitFeedback(0, "You did not change the class!", GameManager.instance.Player.gameObject, false, false, Color.red);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && isActive)
        {


            // Cost grows with NPC resets. For example, 0 resets cost (0+1)*200 = 200, and 2 resets
            // cost 600.
            InitPlayerChangeClass(GameManager.instance.playerStats.getAnima(),
                ((npc.getResets() + 1) * 200)
                );

        }
    }

    public void LoadData(DataToLoadSave data)
    {

        this.isActive = data.playerClassChangeIsActive;
    }

    public void SaveData(ref DataToLoadSave data)
    {
        data.playerClassChangeIsActive = this.isActive;
    }
}
