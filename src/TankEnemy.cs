/*
 * A slow, enlarged enemy whose attack deals heavy damage and pushes the player away with an
 * impulse along the line from the tank to the player.
 */
using UnityEngine;

public class TankEnemy : Enemy
{
    [Header("Настройки танка")]
    [SerializeField] private int damage = 20;

    [SerializeField] private float knockbackForce = 5f;

    protected override void Start()
    {
        base.Start();
        moveSpeed = 1f;
        stopDistance = 0.2f;

        // Scale is overwritten to 1.5 on every axis, replacing any scale set on the prefab.
        transform.localScale = Vector3.one * 1.5f;
    }

    public override void Attack()
    {
        Debug.Log($"Танк наносит {damage} урона с отбрасыванием");

        Player playerComponent = player.GetComponent<Player>();
        if (playerComponent != null)
        {
            playerComponent.TakeDamage(damage);

            Rigidbody2D playerRb = player.GetComponent<Rigidbody2D>();
            if (playerRb != null)
            {
                Vector2 knockbackDirection = (player.position - transform.position).normalized;
                playerRb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// Left empty so the tank never flips its sprite.
    /// </summary>
    protected override void UpdateFacingDirection()
    {
    }
}
