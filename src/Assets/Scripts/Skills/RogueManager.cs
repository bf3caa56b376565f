/*
 * A singleton that spawns shurikens and smoke clouds and keeps the list of shurikens circling the
 * player. AddShuriken grows that list one spinner at a time, and each spinner destroys itself
 * after 7 seconds. ShootAllShurikens empties the list and turns each spinner still alive into a
 * shuriken thrown from the player toward the cursor.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class RogueManager : MonoBehaviour
{
    public static RogueManager instance { get; private set; }

    public List<Transform> SpinningShuriken = new List<Transform>();
    private void Awake()
    {
        instance = this;
    }
    public void SpawnShuriken(int dmg, Vector2 target)
    {
        // Once every spinner has destroyed itself, the list is cleared so dead entries do not pile
        // up.
        CheckIfEmpty();
        NormalShuriken shuriken = Instantiate(SkillsAssets.Instance.shuriken,SkillsAssets.Instance.SkillsProjectiles).AddComponent<NormalShuriken>();
        shuriken.transform.position = GameManager.instance.Player.position;
        shuriken.transform.name = "*shuriken";
        shuriken.SetTarget(dmg, target);
    }
    public void ShootAllShurikens(int dmg)
    {
        StartCoroutine(shootAllShurikens(dmg));
    }
    private IEnumerator shootAllShurikens(int dmg)
    {
        // The loop works on a copy and the list is cleared first, so spinners added during the
        // volley stay for a later one.
        List<Transform> circlingShurikens = new List<Transform>(SpinningShuriken);

        SpinningShuriken.Clear();
        foreach (Transform shuriken in circlingShurikens) 
        {
            if (shuriken == null) { continue; }
            // The wait comes before each shot, so three spinners fire at about 0.2, 0.4 and 0.6
            // seconds. The null check is repeated because a spinner can expire during the wait.
            yield return new WaitForSeconds(0.2f);
            if (shuriken == null) { continue; }
            Destroy(shuriken.gameObject);
            Vector3 mousedir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - GameManager.instance.Player.position;
            Vector2 msPos = ((Vector2)mousedir).normalized;

            Ray2D ray = new Ray2D(GameManager.instance.Player.position, msPos);
            // The target is a point 400 units along the cursor direction at the moment of each
            // shot.
            Vector2 dist = ray.GetPoint(400f);

            SpawnShuriken(dmg, dist);

        }
        yield break;
    }

    public void SpawnSmokeCloud(int time)
    {
        Vector2 msPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The SmokeCloud component is added to the first child of the instantiated object. That
        // child is placed at the nav mesh point for a spot 0.3 units above the cursor.
        SmokeCloud smoke = Instantiate(SkillsAssets.Instance.smokeCloud, SkillsAssets.Instance.SkillsProjectiles).GetChild(0).AddComponent<SmokeCloud>();
        smoke.transform.position = GetNavMesh.instance().getNearestNavMesh(new Vector3(msPos.x, msPos.y + 0.3f, 0));
        smoke.SetCloud(time);
        smoke.transform.name = "*SmokeCloud";
    }


    /// <summary>
    /// This function visually adds spinning shurikens around the Player, one after another
    /// </summary>
    /// <param name="count">Number of spinning shurikens to add</param>
    public void AddShuriken(int count)
    {
        StartCoroutine(delayForVisual(count));
    }
    private void CheckIfEmpty()
    {
        foreach (Transform item in SpinningShuriken)
        {
            if (item != null) { return; }
        }
        SpinningShuriken.Clear();
    }
    private IEnumerator delayForVisual(int count)
    {
        // The recursion stops at zero. Example: count 3 adds a spinner, waits 0.1 to 0.9 seconds,
        // then restarts with 2, then 1, then 0.
        if (count == 0) { yield break; }
        SpinningShuriken.Add(Instantiate(SkillsAssets.Instance.shurikenCircling, GameManager.instance.Player)); 
        SpinningShuriken[SpinningShuriken.Count-1].AddComponent<SpinningShuriken>();
        SpinningShuriken[SpinningShuriken.Count-1].transform.name = "*spinningShuriken";
        yield return new WaitForSeconds(Random.Range(0.1f, 0.9f));
        StartCoroutine(delayForVisual(count - 1));
    }
}
internal class SpinningShuriken : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine(destroyDelay());
    }
    private IEnumerator destroyDelay()
    {
        // Destroying the object leaves a null-equal entry in RogueManager's list, which its null
        // checks and CheckIfEmpty handle.
        yield return new WaitForSeconds(7f);
        Destroy(gameObject);
    }
}
