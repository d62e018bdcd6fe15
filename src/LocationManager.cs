/*
 * Owns a list of scene locations as a singleton and switches between them behind a screen fade.
 * SelectLocation checks for a running transition and a valid index. A coroutine then fades to
 * black, activates the target location, moves the player to its spawn point, raises
 * OnLocationLoaded and fades back. All location objects start hidden, and GetCurrentLocationObject
 * exposes the active one to GameManager for spawning and cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocationManager : MonoBehaviour
{
    [System.Serializable]
    public class LocationInfo
    {
        [Tooltip("Название локации для отображения в меню")]
        public string locationName;

        [Tooltip("Перетащите сюда GameObject локации из Hierarchy")]
        public GameObject locationObject;

        [Tooltip("Точка появления игрока")]
        public Transform spawnPoint;
    }

    // Синглтон
    public static LocationManager Instance { get; private set; }

    [Header("СПИСОК ЛОКАЦИЙ")]
    public List<LocationInfo> availableLocations = new List<LocationInfo>();

    [Header("НАСТРОЙКИ ПЕРЕХОДА")]
    public float fadeTime = 0.3f;  // Время затемнения

    [Header("ССЫЛКИ НА ОБЪЕКТЫ")]
    public Image screenFader;      // Панель для затемнения
    public Transform player;       // Игрок для телепортации

    // Текущее состояние
    private bool isTransitioning = false;
    /// <summary>
    /// Set only when the target has an object, so a location with a missing object keeps the
    /// previous one as current.
    /// </summary>
    public LocationInfo currentLocation;

    public System.Action OnLocationLoaded;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

    private void Start()
    {
        if (screenFader != null)
        {
            screenFader.color = Color.clear;
            screenFader.gameObject.SetActive(false);
        }

        // Скрываем все локации при старте
        CloseAllLocations();
    }

    // Основной метод для переключения локации
    public void SelectLocation(int locationIndex)
    {
        // isTransitioning stays set through both the fade out and the fade in, so a request made
        // during that time is dropped, not queued.
        if (isTransitioning)
        {
            Debug.Log("Уже идет переход...");
            return;
        }

        if (locationIndex < 0 || locationIndex >= availableLocations.Count)
        {
            Debug.LogError($"Неверный индекс локации: {locationIndex}");
            return;
        }

        StartCoroutine(TransitionToLocation(availableLocations[locationIndex]));
    }

    // Перегрузка для выбора по имени
    public void SelectLocation(string locationName)
    {
        // Matching is exact and case-sensitive; when names are duplicated, the first entry wins.
        var location = availableLocations.Find(loc => loc.locationName == locationName);
        if (location != null)
        {
            int index = availableLocations.IndexOf(location);
            SelectLocation(index);
        }
        else
        {
            Debug.LogError($"Локация '{locationName}' не найдена!");
        }
    }

    // Корутина перехода
    private System.Collections.IEnumerator TransitionToLocation(LocationInfo targetLocation)
    {
        // Each fade gets half of fadeTime, so 0.3 gives 0.15 seconds to black and 0.15 seconds
        // back.
        isTransitioning = true;

        // 1. Плавное затемнение
        yield return StartCoroutine(FadeScreen(Color.black, fadeTime / 2));

        // 2. Включаем нужную локацию

        if (targetLocation.locationObject != null)
        {
            // Only the target is switched on here; nothing in this coroutine hides the previously
            // active location.
            targetLocation.locationObject.SetActive(true);
            currentLocation = targetLocation;
            Debug.Log($"Включена локация: {targetLocation.locationName}");
        }

        // 3. Переносим игрока
        if (player != null && targetLocation.spawnPoint != null)
        {
            player.position = targetLocation.spawnPoint.position;
            Debug.Log($"Игрок перемещен в {targetLocation.locationName}");
        }

        // Invoked while the screen is black and after the player moves, so spawns use the
        // player's new position for distance checks.
        OnLocationLoaded?.Invoke();

        // 4. Возвращаем экран
        yield return StartCoroutine(FadeScreen(Color.clear, fadeTime / 2));

        isTransitioning = false;
    }

    // Закрыть все локации
    public void CloseAllLocations()
    {
        foreach (var location in availableLocations)
        {
            if (location.locationObject != null)
            {
                location.locationObject.SetActive(false);
            }
        }
    }

    // Корутина затемнения
    private System.Collections.IEnumerator FadeScreen(Color targetColor, float duration)
    {
        if (screenFader == null)
        {
            Debug.LogWarning("ScreenFader не назначен!");
            yield break;
        }

        // Включаем, если выключен
        if (!screenFader.gameObject.activeSelf)
            screenFader.gameObject.SetActive(true);

        Color startColor = screenFader.color;
        float timer = 0;

        // Time.deltaTime is scaled, so this loop never finishes at timeScale 0. A duration of 0
        // skips the loop and the color jumps straight to the target. Lerping starts from the
        // current color, so a partly faded screen continues from where it is.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            float t = Mathf.Clamp01(timer / duration);
            screenFader.color = Color.Lerp(startColor, targetColor, t);
            yield return null;
        }

        screenFader.color = targetColor;

        // Выключаем если прозрачный
        if (targetColor == Color.clear)
            screenFader.gameObject.SetActive(false);
    }

    // Получить текущую локацию
    public GameObject GetCurrentLocationObject()
    {
        // Returns null until a location has been loaded.
        return currentLocation?.locationObject;
    }
}
