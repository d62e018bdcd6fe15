/*
 * A quicker enemy that overrides its speed and stop distance after the base setup and limits its
 * contact attacks with a cooldown.
 */
using UnityEngine;

public class FastEnemy : Enemy
{
    [Header("Настройки быстрого врага")]
    [SerializeField] private int damage = 5;

    [SerializeField] private float attackCooldown = 1f;

    private float lastAttackTime;

    protected override void Start()
    {
        base.Start();
        moveSpeed = 4f;
        stopDistance = 1f;
    }

    public override void Attack()
    {
        // lastAttackTime starts at 0, so contacts in the first attackCooldown seconds of play are
        // ignored. With a cooldown of 1, a second contact 0.4 seconds after a hit does nothing.
        if (Time.time - lastAttackTime < attackCooldown) return;

        lastAttackTime = Time.time;
        Debug.Log($"Быстрый враг наносит {damage} урона");

        Player playerComponent = player.GetComponent<Player>();
        if (playerComponent != null)
        {
            playerComponent.TakeDamage(damage);
        }
    }

    protected override void MoveTowardsPlayer()
    {
        base.MoveTowardsPlayer();
    }
}
