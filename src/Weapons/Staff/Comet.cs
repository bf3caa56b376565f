/*
 * Starts 1.2 units above and 0.12 units beside the target point set by SetComet, then moves
 * straight to it at 0.5 units per second. Within 0.5 units it speeds up to 0.8, within 0.05 it
 * enables its collider, and within 0.01 it destroys itself and the target circle.
 */
using UnityEngine;

// Damges enemies if target reached
// if close, turns its collider on
internal class Comet : MonoBehaviour
{
    public Vector3 targetPos;
    private Transform targetCircle;
    private float speed = 0.5f;
    private bool halfWay;
    private bool thirdWay;

    // Sets targetPos
    public void SetComet(Vector3 targetPos, Transform targetCircle)
    {
        this.targetCircle = targetCircle;
        this.targetPos = targetPos;
        transform.position = targetPos + Vector3.up * 1.2f;
        // Shifts the start toward the player's side: with the target at x 0 and the player at x 3,
        // the comet starts at x 0.12, 1.2 above.
        if (GameManager.instance.Player.position.x > targetPos.x)
        {
            transform.position += Vector3.right * 0.12f;
        }
        else
        {
            transform.position += Vector3.left * 0.12f;
        }
    }

    // When close to target activate collider, when on target destroys comet and target circle
    private void Update()
    {
        // The flags make the speed boost and the collider enable each happen only once.
        if (Vector2.Distance(transform.position, targetPos) <= 0.5f && halfWay == false)
        {
            halfWay = true;
            speed += 0.3f;
        }
        if (Vector2.Distance(transform.position, targetPos) <= 0.05f && thirdWay == false)
        {
            gameObject.GetComponent<Collider2D>().enabled = true;
            thirdWay = true;
        }
        if (Vector2.Distance(transform.position, targetPos) <= 0.01f)
        {
            Destroy(targetCircle.gameObject);
            Destroy(gameObject);
        }

        transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
    }

    // Damages Enemy
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.GetComponent<IDamageable>() != null)
        {
            IDamageable _dam = col.gameObject.GetComponent<IDamageable>();
            if (_dam.isPlayer())
            {
                return;
            }

            Transform _player = GameManager.instance.Player;
            // Damage is 50 plus ability power, so 20 ability power gives 70, and the player is
            // passed as the source.
            _dam.takeDamage(50 + _player.GetComponent<PlayerStats>().GetAbilityPower(), -2, _player.GetComponent<IDamageable>());
        }
    }
}
