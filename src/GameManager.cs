/*
 * Runs a play session as a singleton. Keyboard input toggles the pause and pet menus through
 * UIManager. StartLocation revives the player and asks LocationManager to switch location; once
 * that location reports it has loaded, points tagged SpawnPoint are collected and enemies are
 * spawned over time. Each enemy death lowers a remaining count that ends in a win. Defeat and win
 * both freeze time and show the end menu, and EndLocation returns to the main menu and removes
 * leftover enemies.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public UIManager uiManager;
    public Player player;
    public LocationManager locationManager;

    [Header("Настройки спавна врагов")]
    [SerializeField] private GameObject[] enemyPrefabs;

    [SerializeField] private int enemiesToSpawn = 5;

    [SerializeField] private float spawnDelay = 0.5f;

    private List<Transform> spawnPoints = new List<Transform>();

    private int remainingEnemies;

    private void Awake()
    {
        // A second GameManager destroys its own GameObject, so Instance keeps pointing at the
        // first one.
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleEscapePress();
        }

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            HandleTabPress();
        }
    }

    public void HandleEscapePress()
    {
        // The pet-details branch only closes that panel and leaves the time scale as it is.
        if (uiManager.CurrentMenu == MenuState.None)
        {
            uiManager.ShowPauseMenu();
            MakePause();
        }
        else if (uiManager.CurrentMenu == MenuState.PauseMenu)
        {
            uiManager.CloseMenu("PauseMenu");
            UnMakePause();
        }
        else if (uiManager.CurrentMenu == MenuState.ChooseLocationMenu)
        {
            uiManager.CloseMenu("ChooseLocationMenu");
            uiManager.GoToMainMenu();
        }
        else if (uiManager.CurrentMenu == MenuState.PetMenu)
        {
            uiManager.CloseMenu("PetMenu");
            UnMakePause();
        }

        else if (uiManager.CurrentMenu == MenuState.petDetailsPanel)
        {
            uiManager.ClosePetDetails();
        }
    }

    public void HandleTabPress()
    {
        if (uiManager.CurrentMenu == MenuState.None)
        {
            uiManager.ShowPetMenu();
            MakePause();
        }
        else if (uiManager.CurrentMenu == MenuState.PetMenu)
        {
            uiManager.CloseMenu("PetMenu");
            UnMakePause();
        }
        else if (uiManager.CurrentMenu == MenuState.petDetailsPanel)
        {
            uiManager.ClosePetDetails();
        }
    }

    public void MakePause()
    {
        // At timeScale 0, Time.deltaTime is zero and WaitForSeconds stalls, so scaled movement and
        // coroutines pause. Disabling the Player component stops its Update.
        Time.timeScale = 0;
        player.enabled = false;
    }

    public void UnMakePause()
    {
        Time.timeScale = 1;
        player.enabled = true;
    }

    /// <summary>
    /// Loads the location of that name.
    /// </summary>
    public void StartLocation(string locationName)
    {
        // Time is unpaused first because the location fade and the enemy spawn delays run on
        // scaled time and would not advance at timeScale 0.
        UnMakePause();
        player.Revive();

        // Subscribing before SelectLocation ensures the handler is attached when the transition
        // raises the event. The handler then unsubscribes itself, so one successful load starts
        // one wave.
        locationManager.OnLocationLoaded += OnLocationLoadedHandler;
        locationManager.SelectLocation(locationName);

        uiManager.ShowPlayerPanel(true);

        Debug.Log($"Локация {locationName} началась!");
    }

    private void OnLocationLoadedHandler()
    {
        locationManager.OnLocationLoaded -= OnLocationLoadedHandler;

        FindSpawnPointsInCurrentLocation();  
        StartCoroutine(SpawnEnemiesCoroutine());

        Debug.Log("Локация полностью загружена, начинаем спавн врагов");
    }

    private void FindSpawnPointsInCurrentLocation()
    {
        // Cleared so that spawn points from a previously played location are not reused.
        spawnPoints.Clear();

        GameObject currentLocation = locationManager.GetCurrentLocationObject();
        if (currentLocation == null)
        {
            Debug.LogError("Нет активной локации!");
            return;
        }

        // By default GetComponentsInChildren returns only active objects and includes the location
        // root itself, so a root tagged SpawnPoint counts too.
        Transform[] allTransforms = currentLocation.GetComponentsInChildren<Transform>();

        foreach (Transform t in allTransforms)
        {
            if (t.CompareTag("SpawnPoint"))
            {
                spawnPoints.Add(t);
            }
        }

        Debug.Log($"Найдено {spawnPoints.Count} точек спавна");

        if (spawnPoints.Count == 0)
        {
            Debug.LogWarning("Не найдено ни одной точки спавна!");
        }
    }

    private IEnumerator SpawnEnemiesCoroutine()
    {
        if (enemyPrefabs.Length == 0)
        {
            Debug.LogError("Нет префабов врагов!");
            yield break;
        }

        if (spawnPoints.Count == 0)
        {
            Debug.LogError("Нет точек спавна!");
            yield break;
        }

        // The counter is set before any enemy exists, so deaths during the staggered spawn still
        // count toward the same total of enemiesToSpawn.
        remainingEnemies = enemiesToSpawn;

        for (int i = 0; i < enemiesToSpawn; i++)
        {
            Transform spawnPoint = GetRandomSpawnPoint();
            if (spawnPoint != null)
            {
                GameObject enemyPrefab = enemyPrefabs[Random.Range(0, enemyPrefabs.Length)];
                GameObject enemy = Instantiate(enemyPrefab, spawnPoint.position, Quaternion.identity);

                // Parenting under the location lets ClearEnemiesInCurrentLocation find these
                // enemies when the location ends.
                enemy.transform.SetParent(locationManager.GetCurrentLocationObject().transform);

                Debug.Log($"Заспавнен враг {i + 1} в точке {spawnPoint.name}");
            }

            // The delay runs on scaled time, so spawning halts while the game is paused and
            // resumes afterwards.
            yield return new WaitForSeconds(spawnDelay);
        }

        Debug.Log("Все враги заспавнены!");
    }

    private Transform GetRandomSpawnPoint()
    {
        if (spawnPoints.Count == 0) return null;

        // Points more than 3 units from the player are preferred. With points 2 and 5 units away,
        // only the second can be chosen; if every point is within 3 units, any point may be
        // picked.
        List<Transform> safeSpawnPoints = new List<Transform>();
        float minDistanceFromPlayer = 3f;

        foreach (var spawnPoint in spawnPoints)
        {
            if (Vector2.Distance(spawnPoint.position, player.transform.position) > minDistanceFromPlayer)
            {
                safeSpawnPoints.Add(spawnPoint);
            }
        }

        if (safeSpawnPoints.Count > 0)
        {
            return safeSpawnPoints[Random.Range(0, safeSpawnPoints.Count)];
        }

        Debug.LogWarning("Все точки спавна слишком близко к игроку!");
        return spawnPoints[Random.Range(0, spawnPoints.Count)];
    }

    public void EndLocation()
    {
        uiManager.GoToMainMenu();
        ClearEnemiesInCurrentLocation();
        uiManager.CloseMenu("EndLocationMenu");
        Debug.Log("Локация завершена");
    }

    public void ClearEnemiesInCurrentLocation()
    {
        GameObject currentLocation = locationManager.GetCurrentLocationObject();
        if (currentLocation != null)
        {
            Enemy[] enemies = currentLocation.GetComponentsInChildren<Enemy>();
            foreach (Enemy enemy in enemies)
            {
                Destroy(enemy.gameObject);
            }
        }
    }

    public void Defeat()
    {
        uiManager.ShowPlayerPanel(false);
        MakePause();
        uiManager.ShowEndLocationMenu();
        uiManager.TitleEndLocation.text = "Вы проиграли!";
    }

    public void Win()
    {
        uiManager.ShowPlayerPanel(false);
        MakePause();
        uiManager.ShowEndLocationMenu();
        uiManager.TitleEndLocation.text = "Вы победили!";
    }

    public void OnEnemyDied()
    {
        Debug.Log("Враг умер");
        // The win fires when the count reaches zero; with enemiesToSpawn at 5, the fifth Die call
        // triggers it.
        remainingEnemies--;
        Debug.Log(remainingEnemies);
        if (remainingEnemies <= 0)
        {
            Win();
        }
    }

    public void DestroyAllProjectiles()
    {
        // FindObjectsOfType skips inactive objects by default. The logged count covers Projectile
        // instances only, not pet projectiles.
        Projectile[] enemyProjectiles = FindObjectsOfType<Projectile>();
        PetProjectile[] petProjectiles = FindObjectsOfType<PetProjectile>();

        foreach (var projectile in enemyProjectiles)
        {
            if (projectile != null)
                Destroy(projectile.gameObject);
        }

        foreach (var projectile in petProjectiles)
        {
            if (projectile != null)
                Destroy(projectile.gameObject);
        }

        Debug.Log($"Уничтожено {enemyProjectiles.Length } снарядов");
    }
}
