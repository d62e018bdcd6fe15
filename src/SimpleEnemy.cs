/*
 * A basic enemy that deals fixed damage on every hitbox contact without a cooldown, and unlike the
 * base Update also refreshes its movement animation each frame.
 */
using UnityEngine;

public class SimpleEnemy : Enemy
{
    [Header("Настройки простого врага")]
    [SerializeField] private int damage = 10;

    protected override void Start()
    {
        base.Start();
        moveSpeed = 2f;
    }

    public override void Attack()
    {
        Debug.Log($"Простой враг атакует с уроном {damage}");

        Player playerComponent = player.GetComponent<Player>();
        if (playerComponent != null)
        {
            playerComponent.TakeDamage(damage);
        }
    }

    protected override void Update()
    {
        base.Update();
        UpdateAnimation();
    }
}
