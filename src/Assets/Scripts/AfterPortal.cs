using UnityEngine;

// On each level portal prefab (ChangeDungeonLvlManager's DungeonPortals, with a Collider2D); its child 0 marks where
// the player arrives for the next level. isHardMode: this portal leads to a level with twice the enemies.
public class AfterPortal : MonoBehaviour
{
    public delegate void OnEnterLevelPortal(bool isHardMode);
    public static event OnEnterLevelPortal entered;

    [SerializeField] private bool isHardMode;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            col.transform.position = transform.GetChild(0).position;
            entered?.Invoke(isHardMode);
        }
    }
}
