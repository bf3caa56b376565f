using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;

/*
basically the manager of some smaller stuff for bigdungeon, it subscribes to bigdungeon
when entering which disables the portal etc. and starts the timer.
when the timer runs out the enemy pays out the loot.
 */
public class BigDungeonManager : MonoBehaviour
{
    //manager for bigdungeon basically nothing crazy in this stat
    //just a lobby manager for the fight.

    [SerializeField] BigDungeonEnemy thisEnemy;
    [SerializeField] Transform BigDungeonUi;
    [SerializeField] Transform LootUi;
    [SerializeField] public Transform pressEToPort;

    Transform Portal;
    TextMeshProUGUI timerText;

    public Transform afterPortLocation; // change position for player.

    Coroutine lastTimer;

    private void Awake()
    {
        Portal = transform.GetChild(2);
        Unity.VisualScripting.ComponentHolderProtocol
            .AddComponent<BigDungeonLeavePortal>(Portal).bdM = this;

        afterPortLocation = transform.GetChild(0);
        BigDungeonPortal.onEnter += StartTimer;
        timerText = BigDungeonUi.GetChild(1).GetComponent<TextMeshProUGUI>();
    }

    public void SpawnPortal()
    {
        Portal.gameObject.SetActive(true);
    }

    void StartTimer()
    {
        Portal.gameObject.SetActive(false);
        InOptionsModeManager.Instance.LockOptions(true);
        BigDungeonUi.gameObject.SetActive(true);
        LootUi.gameObject.SetActive(true);
        lastTimer = StartCoroutine(TimerCounter(30));
    }

    IEnumerator TimerCounter(int time)
    {
        timerText.text = time.ToString();
        int newTime = time - 1;
        yield return new WaitForSeconds(1);
        if (time <= 0)
        {
            EndTimer(true);
            yield break;
        }
        lastTimer = StartCoroutine(TimerCounter(newTime));
    }

    public void EndTimer(bool success)
    {
        InOptionsModeManager.Instance.LockOptions(false);
        GameManager.instance.destroyAllProjectiles();
        if (success)
        {
            thisEnemy.PayOut();
        }
        if (lastTimer != null)
        {
            StopCoroutine(lastTimer);
        }
        BigDungeonUi.gameObject.SetActive(false);
        LootUi.gameObject.SetActive(false);
    }


    private void OnDestroy()
    {
        BigDungeonPortal.onEnter -= StartTimer;
    }
}
