using UnityEngine;

/// <summary>
/// Moves by the axes while enabled; takes damage, gains experience and opens the ability menu at each
/// level.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player Instance;

    [Header("Настройки игрока")]
    [SerializeField] private float moveSpeed = 5f;

    [SerializeField] private int maxHealth = 100;

    [SerializeField] private int currentHealth = 100;

    [SerializeField] private int experience;

    [SerializeField] private int experienceToNextLevel = 400;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Moves the transform and leaves the body's velocity to physics, so knockback still pushes the
    /// player.
    /// </summary>
    private void Update()
    {
        Vector3 input = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0);
        transform.position += input.normalized * moveSpeed * Time.deltaTime;
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        Debug.Log($"Игрок получил {damage} урона, здоровье {currentHealth}");

        if (currentHealth <= 0)
        {
            GameManager.Instance.Defeat();
        }
    }

    /// <summary>
    /// Experience past the level's amount carries over to the next level.
    /// </summary>
    public void GetExp(int exp)
    {
        experience += exp;
        Debug.Log($"Получено {exp} опыта, всего {experience}");

        if (experience >= experienceToNextLevel)
        {
            experience -= experienceToNextLevel;
            GameManager.Instance.uiManager.ShowAbilityMenu();
            GameManager.Instance.MakePause();
        }
    }

    public void Revive()
    {
        currentHealth = maxHealth;
    }
}
