/*
 * Moves the assigned object to the mouse's world position on every drag frame over this object's
 * collider, with z set to zero.
 */
using UnityEngine;

public class DraggingWindowUtil : MonoBehaviour
{
    [SerializeField] private Transform objectToDrag;
    private bool isOnObject;


    private void OnMouseDrag()
    {
        var Mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        objectToDrag.transform.position = new Vector3(Mousepos.x, Mousepos.y, 0);
    }


}
