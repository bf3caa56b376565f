using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class SpearAllAround : MonoBehaviour
{
    Collider2D thisCol;
    private void Awake()
    {
        thisCol = this.gameObject.GetComponent<Collider2D>();
        TriggerShake(); // Makes shure the collider is triggered
        StartCoroutine(ded()); // Destroys this object after the animation
    }

    void TriggerShake() // Shakes the position of the Collider out of its position and back so it fires onTrigger_____
    {

        thisCol.offset = new Vector2(thisCol.offset.x + 0.01f, thisCol.offset.y + 0.01f);
        thisCol.offset = new Vector2(thisCol.offset.x - 0.01f, thisCol.offset.y - 0.01f);
    }

    private void OnTriggerEnter2D(Collider2D col) //Damages the Enemy
    {

        if (col.GetComponent<IDamageable>() != null)
        {
            IDamageable _dam = col.GetComponent<IDamageable>();
            if (_dam.isPlayer()) //when object is player, it does not damage him
            {
                return;
            }

            _dam.takeDamage(GameManager.instance.Player.GetComponent<PlayerStats>().getDmg(false), -2, GameManager.instance.Player.GetComponent<IDamageable>());
        }
    }

    IEnumerator ded() // kills it of after 0.42 seconds to make sure the animation is played
    {
        yield return new WaitForSeconds(0.42f);
        Destroy(gameObject);
    }
}
