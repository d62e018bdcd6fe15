using UnityEngine;

/// <summary>
/// Follows the player as its child and shoots the nearest enemy; abilities change its damage, fire
/// rate and shots, starting from the base values.
/// </summary>
public class Pet : MonoBehaviour
{
    [Header("Настройки питомца")]
    [SerializeField] private int baseDamage = 25;

    // Seconds between shots.
    [SerializeField] private float baseFireRate = 0.5f;

    [SerializeField] private GameObject projectilePrefab;

    [SerializeField] private float doubleShotSpacing = 0.3f;

    private int damage;
    private float fireRate;
    private bool doubleShot;
    private bool pierceShot;
    private float lastShotTime;

    private void Awake()
    {
        damage = baseDamage;
        fireRate = baseFireRate;
    }

    public int GetBaseDamage() => baseDamage;
    public void SetDamage(int value) => damage = value;
    public float GetBaseFireRate() => baseFireRate;
    public void SetFireRate(float value) => fireRate = value;
    public void EnableDoubleShot() => doubleShot = true;
    public void EnablePierceShot() => pierceShot = true;

    private void Update()
    {
        // Game time stands still while paused, so the pet holds its fire in menus.
        if (Time.time - lastShotTime < fireRate) return;

        Enemy target = null;
        foreach (Enemy enemy in FindObjectsOfType<Enemy>())
        {
            if (target == null || Vector2.Distance(enemy.transform.position, transform.position) <
                Vector2.Distance(target.transform.position, transform.position))
            {
                target = enemy;
            }
        }
        if (target == null) return;

        lastShotTime = Time.time;
        Vector3 direction = (target.transform.position - transform.position).normalized;
        Shoot(direction, transform.position);

        if (doubleShot)
        {
            // The second shot flies beside the first, offset across its path.
            Shoot(direction, transform.position + new Vector3(-direction.y, direction.x, 0) * doubleShotSpacing);
        }
    }

    private void Shoot(Vector3 direction, Vector3 position)
    {
        GameObject shot = Instantiate(projectilePrefab, position, Quaternion.identity);
        shot.GetComponent<PetProjectile>().Launch(direction, damage, pierceShot);
    }
}
