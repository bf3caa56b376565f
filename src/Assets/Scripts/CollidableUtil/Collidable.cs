/*
 * Each frame while its box collider is enabled, collects overlapping colliders into a ten-slot
 * buffer, hands each to the overridable OnCollide hook, then empties the buffer.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Collidable : MonoBehaviour
{
    private ContactFilter2D filter;
    private BoxCollider2D boxCollider;
    private BoxCollider2D[] hits = new BoxCollider2D[10];

    protected virtual void Start()
    {
        this.boxCollider = GetComponent<BoxCollider2D>();
    }

    protected virtual void Update()
    {
        if (!this.boxCollider.enabled)
            return;

        this.boxCollider.OverlapCollider(this.filter, this.hits);
        for (int i = 0; i < this.hits.Length; i++)
        {
            if (this.hits[i] == null)
                continue;

            OnCollide(this.hits[i]);

        }
        // OverlapCollider leaves unused slots untouched, so clearing stops earlier frames' hits
        // being reported again.
        CleanHits();
    }

    protected virtual void OnCollide(Collider2D coll)
    {
    }

    private void CleanHits()
    {
        for (int i = 0; i < this.hits.Length; i++)
            this.hits[i] = null;
    }



}
