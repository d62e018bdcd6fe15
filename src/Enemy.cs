/*
 * Provides the behaviour every enemy shares. On Start it finds the object tagged Player and caches
 * its own physics, sprite and animator components, then each frame it steers toward the player and
 * flips the sprite to face its motion. Touching a PlayerHitbox trigger calls the subclass's
 * Attack. Damage tints the sprite red briefly, and death grants experience, notifies GameManager
 * and destroys the object.
 */
using System.Collections;
using UnityEngine;

public abstract class Enemy : MonoBehaviour
{
    [Header("Основные настройки")]
    [SerializeField] protected float moveSpeed = 2f;

    [SerializeField] protected float stopDistance = 0.5f;

    [SerializeField] protected int experienceReward = 200;

    [SerializeField] protected int maxHealth = 100;

    [SerializeField] protected int currentHealth;

    private bool isDead = false;

    private Color originalColor;

    protected Transform player;

    protected Rigidbody2D rb;

    protected SpriteRenderer spriteRenderer;

    protected Animator animator;

    public abstract void Attack();

    protected virtual void Start()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null)
        {
            player = playerObj.transform;
        }
        else
        {
            Debug.LogError("Player not found! Make sure player has 'Player' tag");
        }

        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        // Health is reset to maxHealth here, so any value given to currentHealth in the Inspector
        // is overwritten.
        currentHealth = maxHealth;
        // The starting color is saved so HitEffect can restore it after the red flash; this line
        // needs a SpriteRenderer on the same object.
        originalColor = spriteRenderer.color;
    }

    protected virtual void Update()
    {
        if (player == null) return;
        MoveTowardsPlayer();
        UpdateFacingDirection();
    }

    protected virtual void MoveTowardsPlayer()
    {
        if (player == null) return;

        Vector2 direction = (player.position - transform.position).normalized;

        // Velocity is set directly every frame. Within stopDistance it is zeroed, so the enemy
        // halts at that range from the player.
        if (Vector2.Distance(transform.position, player.position) > stopDistance)
        {
            rb.linearVelocity = direction * moveSpeed;
        }
        else
        {
            rb.linearVelocity = Vector2.zero;
        }
    }

    protected virtual void UpdateFacingDirection()
    {
        if (spriteRenderer != null && rb.linearVelocity != Vector2.zero)
        {
            // The ±0.1 dead zone stops the sprite from flipping on nearly vertical movement;
            // inside that band the last facing is kept.
            if (rb.linearVelocity.x > 0.1f)
            {
                spriteRenderer.flipX = false;
            }
            else if (rb.linearVelocity.x < -0.1f)
            {
                spriteRenderer.flipX = true;
            }
        }
    }

    protected virtual void UpdateAnimation()
    {
        if (animator != null)
        {
            bool isMoving = rb.linearVelocity.magnitude > 0.1f;
            animator.SetBool("IsMoving", isMoving);
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerHitbox"))
        {
            Attack();
        }
    }

    public virtual void TakeDamage(int damage)
    {
        // Health is not clamped: a hit of 30 on 20 health leaves -10 and still triggers Die once.
        currentHealth -= damage;

        // The isDead flag keeps a second lethal hit from rewarding experience and counting the
        // death twice.
        if (currentHealth <= 0 && !isDead)
        {
            Die();
        }

        StartCoroutine(HitEffect());
    }

    private IEnumerator HitEffect()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = Color.red;
            yield return new WaitForSeconds(0.1f);
            spriteRenderer.color = originalColor;
        }
    }

    public virtual void Die()
    {
        isDead = true;
        if (Player.Instance != null)
        {
            Player.Instance.GetExp(experienceReward);
        }
        GameManager.Instance.OnEnemyDied();
        Destroy(gameObject);
    }
}
