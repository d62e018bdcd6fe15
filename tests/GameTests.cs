using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the static engine, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Holds everything the game writes to Console, so tests can look for errors and spawn messages
    /// by text.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Output is redirected before Build, so messages written while the scene is built land in
        // the log too.
        Console.SetOut(log);
        GameScene.Build();
        GameScene.Run(0);
    }

    private static UIManager UI => GameManager.Instance.uiManager;
    /// <summary>
    /// Takes the first Pet found, so the tests expect the built scene to hold one.
    /// </summary>
    private static Pet Pet => Object.FindObjectsOfType<Pet>()[0];

    /// <summary>
    /// Reads instance fields, private ones included, by name; a wrong name makes GetField return
    /// null and the call throws, and a wrong T throws on the cast.
    /// </summary>
    private static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// The prefab index picks from GameManager's private enemyPrefabs; the tests use 0, 1 and 2.
    /// </summary>
    private static Enemy Spawn(int prefab, float x, float y)
    {
        GameObject[] prefabs = Get<GameObject[]>(GameManager.Instance, "enemyPrefabs");
        Enemy enemy = Object.Instantiate(prefabs[prefab], new Vector3(x, y, 0), Quaternion.identity).GetComponent<Enemy>();
        GameScene.Run(0);
        return enemy;
    }

    private static void Press(KeyCode key)
    {
        // The key is pressed before a zero-second step, so that step can react to it.
        UnityEngine.Input.Press(key);
        GameScene.Run(0);
    }

    private static void StartForest()
    {
        GameScene.Click("Play");
        GameScene.Click("Forest");
    }

    private static int Health => Get<int>(Player.Instance, "currentHealth");

    [Fact]
    public void PlayThenALocationStartsIt()
    {
        LocationManager.Instance.SelectLocation("Swamp");
        GameScene.Run(1);
        // An unknown name is reported and leaves no current location.
        Assert.Contains("Error: Локация 'Swamp' не найдена!", log.ToString());
        Assert.Null(LocationManager.Instance.GetCurrentLocationObject());

        GameScene.Click("Play");
        GameScene.Click("Desert");
        GameScene.Run(0.3f);
        GameObject desert = LocationManager.Instance.GetCurrentLocationObject();
        Assert.Equal("Desert", desert.name);
        Assert.True(desert.activeSelf);
        // After 0.3 s the player has been moved to the desert's start point.
        Assert.Equal(new Vector3(30, 0, 0), Player.Instance.transform.position);

        GameScene.Run(2.5f);
        // Splitting on the message gives one more piece than there are matches, so 6 pieces mean 5
        // spawns in 2.8 s.
        Assert.Equal(5, log.ToString().Split("Заспавнен враг").Length - 1);
        Assert.DoesNotContain("в точке SpawnPoint1", log.ToString());
        // Every enemy in the scene is a child of the desert object.
        Assert.Equal(Object.FindObjectsOfType<Enemy>(), desert.GetComponentsInChildren<Enemy>());
    }

    [Fact]
    public void PlayerMovesByHeldKeysUnlessPaused()
    {
        UnityEngine.Input.Hold(KeyCode.D, true);
        GameScene.Run(1);
        // One second with D held moves the player about 5 units right.
        Assert.InRange(Player.Instance.transform.position.x, 4.5f, 5.5f);
        GameManager.Instance.MakePause();
        Vector3 position = Player.Instance.transform.position;
        GameScene.Run(1);
        // While paused, held keys move the player no further.
        Assert.Equal(position, Player.Instance.transform.position);
    }

    [Fact]
    public void EscapeBacksOutOneLevel()
    {
        // Escape in the main menu stays there, and from the play screen goes back to it.
        Press(KeyCode.Escape);
        Assert.Equal(MenuState.MainMenu, UI.CurrentMenu);
        GameScene.Click("Play");
        Press(KeyCode.Escape);
        Assert.Equal(MenuState.MainMenu, UI.CurrentMenu);

        StartForest();
        Press(KeyCode.Escape);
        Assert.Equal(MenuState.PauseMenu, UI.CurrentMenu);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Player.Instance.enabled);
        Press(KeyCode.Escape);
        Assert.Equal(MenuState.None, UI.CurrentMenu);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Player.Instance.enabled);

        Press(KeyCode.Tab);
        GameScene.Click("PetDetails");
        Press(KeyCode.Escape);
        // From pet details Escape goes back to the pet menu, not straight to play.
        Assert.Equal(MenuState.PetMenu, UI.CurrentMenu);
        Press(KeyCode.Escape);
        Assert.Equal(MenuState.None, UI.CurrentMenu);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TabOpensAndClosesThePetMenu()
    {
        StartForest();
        Press(KeyCode.Tab);
        Assert.Equal(MenuState.PetMenu, UI.CurrentMenu);
        Assert.Equal(0, Time.timeScale);
        Press(KeyCode.Tab);
        Assert.Equal(MenuState.None, UI.CurrentMenu);
        Assert.Equal(1, Time.timeScale);

        Press(KeyCode.Tab);
        GameScene.Click("PetDetails");
        Assert.Equal(MenuState.petDetailsPanel, UI.CurrentMenu);
        Press(KeyCode.Tab);
        Assert.Equal(MenuState.PetMenu, UI.CurrentMenu);
    }

    [Fact]
    public void EnemiesChaseAndAttackOnEnteringTheHitbox()
    {
        // The pet is disabled so it cannot kill the enemies before they hit.
        Pet.enabled = false;
        Spawn(0, 4, 0);
        GameScene.Run(3);
        // The enemy at x 4 reaches the player within 3 s and takes 10 health.
        Assert.Equal(90, Health);

        Enemy fast = Spawn(1, 0, 50);
        fast.Attack();
        fast.Attack();
        // Two back-to-back Attack calls from the fast enemy take 5 in total.
        Assert.Equal(85, Health);

        Enemy tank = Spawn(2, -2, 0);
        float x = Player.Instance.transform.position.x;
        tank.Attack();
        GameScene.Run(0.5f);
        Assert.Equal(65, Health);
        // The tank takes 20 and pushes the player more than 0.5 to the right, away from its place
        // at x -2.
        Assert.True(Player.Instance.transform.position.x > x + 0.5f);
    }

    [Fact]
    public void PetKillsTheNearestEnemyUntilTheWin()
    {
        Enemy near = Spawn(0, 3, 0), far = Spawn(0, -6, 0);
        // The count is forced to 2 so that killing both enemies reaches the win.
        GameScene.Set(GameManager.Instance, "remainingEnemies", 2);
        GameScene.Run(0.8f);
        Assert.Equal(75, Get<int>(near, "currentHealth"));
        // The near enemy at distance 3 has lost 25 by 0.8 s while the one at distance 6 is
        // untouched.
        Assert.Equal(100, Get<int>(far, "currentHealth"));

        GameScene.Run(1.5f);
        // The killed enemy compares equal to null once destroyed.
        Assert.True(near == null);
        // One kill gives the player 200 experience and lowers the count by one.
        Assert.Equal(200, Get<int>(Player.Instance, "experience"));
        Assert.Equal(1, Get<int>(GameManager.Instance, "remainingEnemies"));

        far.TakeDamage(100);
        far.TakeDamage(100);
        Assert.Equal(0, Get<int>(GameManager.Instance, "remainingEnemies"));
        Assert.Equal("Вы победили!", UI.TitleEndLocation.text);
    }

    [Fact]
    public void ZeroHealthLosesAndPauses()
    {
        StartForest();
        Player.Instance.TakeDamage(100);
        Assert.Equal("Вы проиграли!", UI.TitleEndLocation.text);
        Assert.Equal(MenuState.EndLocationMenu, UI.CurrentMenu);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void BackReturnsToTheMainMenuAndClearsTheLocation()
    {
        StartForest();
        // Waiting 0.55 s lets enemies and pet projectiles exist before the loss, so Back has
        // something to clear.
        GameScene.Run(0.55f);
        Player.Instance.TakeDamage(100);
        Assert.NotEmpty(Object.FindObjectsOfType<Enemy>());
        Assert.NotEmpty(Object.FindObjectsOfType<PetProjectile>());

        GameScene.Click("Back");
        GameScene.Run(0);
        Assert.Equal(MenuState.MainMenu, UI.CurrentMenu);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Assert.Empty(Object.FindObjectsOfType<PetProjectile>());
    }

    [Fact]
    public void LevelUpOffersThreeAbilitiesAndAPickResumes()
    {
        // Joins the four pet fields an ability can change into one string, so any change shows as
        // a difference.
        string PetState() => $"{Get<int>(Pet, "damage")} {Get<float>(Pet, "fireRate")} {Get<bool>(Pet, "doubleShot")} {Get<bool>(Pet, "pierceShot")}";
        string before = PetState();
        Player.Instance.GetExp(400);
        string[] names = Object.FindObjectsOfType<AbilityButtonUI>().Select(b => Get<TextMeshProUGUI>(b, "abilityNameText").text).ToArray();
        // The three offered abilities must all differ.
        Assert.Equal(3, names.Distinct().Count());
        Assert.Equal(MenuState.AbilityMenu, UI.CurrentMenu);
        Assert.Equal(0, Time.timeScale);

        // The button named Ability1 is logged as ability 2, and names[1] is taken to be that
        // button's text.
        GameScene.Click("Ability1");
        Assert.Contains($"Выбрана способность 2: {names[1]}", log.ToString());
        Assert.NotEqual(before, PetState());
        Assert.Equal(MenuState.None, UI.CurrentMenu);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// Each boost is applied twice, which must not stack; the shots are fired at a far enemy for 1.9 s,
    /// in which the plain pet fires 3.
    /// </summary>
    [Fact]
    public void EachAbilityChangesThePetsShots()
    {
        // Both values fit one 1.5 factor applied once: 10 gives 15, and 7 gives 10.5, which rounds
        // to even, 10.
        Assert.Equal(15, Shots(Ability.AbilityType.DamageBoost, 10).Select(s => Get<int>(s, "damage")).Distinct().Single());
        Assert.Equal(10, Shots(Ability.AbilityType.DamageBoost, 7).Select(s => Get<int>(s, "damage")).Distinct().Single());
        // Against the plain pet's 3 shots in 1.9 s, the boosted rate fires 5.
        Assert.Equal(5, Shots(Ability.AbilityType.FireRateBoost, 25).Length);
        // Twice the plain 3 shots.
        Assert.Equal(6, Shots(Ability.AbilityType.DoubleShot, 25).Length);
        // Shots at a near enemy hit it, and only piercing ones fly on.
        Assert.Equal(3, Shots(Ability.AbilityType.PierceShot, 25, 3).Length);
    }

    /// <summary>
    /// Rebuilds the scene so abilities from an earlier call do not carry over; the enemy sits at y
    /// 0.5, at x 50 by default, and the projectiles still alive after 1.9 s are returned.
    /// </summary>
    private static PetProjectile[] Shots(Ability.AbilityType type, int baseDamage, float enemyX = 50)
    {
        GameScene.Build();
        GameScene.Run(0);
        GameScene.Set(Pet, "baseDamage", baseDamage);
        Ability.CreateAbility(type).ApplyEffect(Pet);
        Ability.CreateAbility(type).ApplyEffect(Pet);
        Spawn(0, enemyX, 0.5f);
        GameScene.Run(1.9f);
        return Object.FindObjectsOfType<PetProjectile>();
    }

    [Fact]
    public void LocationManagerDropsWrongAndOverlappingRequests()
    {
        LocationManager locations = LocationManager.Instance;
        locations.SelectLocation(5);
        // Index 5 is out of range and is only reported.
        Assert.Contains("Error: Неверный индекс локации: 5", log.ToString());

        locations.SelectLocation("Forest");
        locations.SelectLocation("Desert");
        // A second request during the transition is dropped, so Forest is the one loaded.
        Assert.Contains("Уже идет переход...", log.ToString());
        GameScene.Run(1);
        Assert.Equal("Forest", locations.GetCurrentLocationObject().name);
        // Once the transition ends the fader is fully transparent and hidden.
        Assert.Equal(Color.clear, locations.screenFader.color);
        Assert.False(locations.screenFader.gameObject.activeSelf);
    }
}
