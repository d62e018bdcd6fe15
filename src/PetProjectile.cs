using UnityEngine;

/// <summary>
/// Flies in its direction in game time and hurts the first enemy it touches, or every one with a
/// piercing shot.
/// </summary>
public class PetProjectile : MonoBehaviour
{
    [Header("Настройки снаряда")]
    [SerializeField] private float speed = 10f;

    [SerializeField] private float lifeTime = 3f;

    private Vector3 direction;
    private int damage;
    private bool pierce;

    public void Launch(Vector3 shotDirection, int shotDamage, bool pierceShot)
    {
        direction = shotDirection;
        damage = shotDamage;
        pierce = pierceShot;
    }

    private void Update()
    {
        transform.position += direction * speed * Time.deltaTime;

        // A missed shot is removed once its life runs out.
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
            Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.TakeDamage(damage);
            if (!pierce)
                Destroy(gameObject);
        }
    }
}
