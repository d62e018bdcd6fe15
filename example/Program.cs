// The host's part, which Unity plays in the game: builds the scene in code as the scene file would
// hold it, runs frames of 1/60 s and reads typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Build has to come first, since Run and Screen work on the scene it makes. Run(0) still runs one
// frame, so every script's Awake and Start, UIManager's among them, have run before the first
// screen is printed.
GameScene.Build();
GameScene.Run(0);
Console.Write(GameScene.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
    // Runs of spaces give no empty words, so a blank line leaves words empty and is passed over
    // without printing a screen.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string argument = words.Length > 1 ? words[1] : "";
    // Enum.TryParse also takes a number such as "1" and gives the key with that value, so the
    // first character must be a letter. With no argument the parse fails first and argument[0] is
    // never read. Names are matched with case, so "w" is not W.
    bool known = Enum.TryParse(argument, out KeyCode key) && char.IsLetter(argument[0]);
    float seconds = 0;
    if (words.Length == 0)
        continue;
    else if (words[0] == "click" && GameScene.Click(argument)) { }
    else if (words[0] == "press" && known)
    {
        // The press is taken in at the start of the next frame, and exactly that one frame runs,
        // so GetKeyDown answers true once.
        UnityEngine.Input.Press(key);
        GameScene.Run(1 / 60f);
    }
    else if (words[0] == "hold" && known && words.Length > 2 && float.TryParse(words[2], CultureInfo.InvariantCulture, out seconds))
    {
        // The key stays held through every frame of the span, and it is let go before the screen
        // is printed; for example, hold D 0.5 runs 30 frames with the horizontal axis at 1.
        UnityEngine.Input.Hold(key, true);
        GameScene.Run(seconds);
        UnityEngine.Input.Hold(key, false);
    }
    else if (words[0] == "wait" && float.TryParse(argument, CultureInfo.InvariantCulture, out seconds))
        GameScene.Run(seconds);
    else
    {
        Console.WriteLine($"Skipped: {line} (commands: click NAME, press KEY, hold KEY SECONDS, wait SECONDS)");
        continue;
    }
    Console.Write(GameScene.Screen());
}

/// <summary>
/// Holds the scene as static state: Build makes it, Run advances it, and Click and Screen act on
/// whatever is active at that moment.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Holds every panel AddPanel makes, in the order they were made; Screen prints from it and
    /// UIManager gets a copy of it.
    /// </summary>
    private static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// A new scene: the game's managers, the player with its hitbox and pet, two locations, the
    /// prefabs and the canvas with its menus.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        // Dead panels keep their own active flag, so without this Screen would go on printing them
        // after a second Build.
        panels.Clear();

        // Prefabs lie under an inactive holder, so they are not in play.
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject[] enemies = { Enemy<SimpleEnemy>(prefabs), Enemy<FastEnemy>(prefabs), Enemy<TankEnemy>(prefabs) };
        enemies[0].AddComponent<Animator>();
        // The projectile is a trigger because a pair of circles is only checked when one of them
        // is a trigger, and the enemies' colliders are not.
        GameObject projectile = Body("PetProjectile", prefabs, 0.2f);
        projectile.GetComponent<CircleCollider2D>().isTrigger = true;
        projectile.AddComponent<PetProjectile>();

        GameObject playerObject = new GameObject("Player") { tag = "Player" };
        // Damping 5 scales the body's velocity by 1/(1 + 5/60), about 0.92, each frame, so after
        // half a second about a tenth of a knockback push is left.
        playerObject.AddComponent<Rigidbody2D>().linearDamping = 5;
        playerObject.AddComponent<SpriteRenderer>();
        Player player = playerObject.AddComponent<Player>();
        GameObject hitbox = new GameObject("PlayerHitbox") { tag = "PlayerHitbox" };
        // SetParent keeps the world position, so the hitbox sits on the player's centre and moves
        // with it from then on. Its trigger of radius 1 is the player's only collider.
        hitbox.transform.SetParent(playerObject.transform);
        CircleCollider2D hitboxCollider = hitbox.AddComponent<CircleCollider2D>();
        hitboxCollider.radius = 1f;
        hitboxCollider.isTrigger = true;
        // A radius of 0 gives the pet no collider. It is placed at (0.5, 0.5) while the player is
        // at the origin, and it keeps that offset as the player moves.
        Pet pet = Body("Pet", playerObject.transform, 0).AddComponent<Pet>();
        pet.transform.position = new Vector3(0.5f, 0.5f, 0);
        Set(pet, "projectilePrefab", projectile);

        GameObject managers = new GameObject("GameManager");
        LocationManager locationManager = managers.AddComponent<LocationManager>();
        locationManager.availableLocations.Add(Location("Forest", new Vector3(0, 0, 0)));
        locationManager.availableLocations.Add(Location("Desert", new Vector3(30, 0, 0)));
        locationManager.player = playerObject.transform;
        GameManager gameManager = managers.AddComponent<GameManager>();
        gameManager.player = player;
        gameManager.locationManager = locationManager;
        Set(gameManager, "enemyPrefabs", enemies);

        Transform canvas = new GameObject("Canvas").transform;
        UIManager ui = canvas.gameObject.AddComponent<UIManager>();
        gameManager.uiManager = ui;
        AddButton(AddPanel(canvas, "MainMenu"), "Play").onClick.AddListener(ui.ShowChooseLocationMenu);
        GameObject chooseLocation = AddPanel(canvas, "ChooseLocationMenu");
        // Each pass of the loop has its own location variable, so each button starts the location
        // it is named after.
        foreach (LocationManager.LocationInfo location in locationManager.availableLocations)
            AddButton(chooseLocation, location.locationName).onClick.AddListener(() =>
            {
                ui.CloseMenu("ChooseLocationMenu");
                gameManager.StartLocation(location.locationName);
            });
        AddPanel(canvas, "PauseMenu");
        AddButton(AddPanel(canvas, "PetMenu"), "PetDetails").onClick.AddListener(ui.ShowPetDetails);
        // The lower-case p matters because UIManager looks panels up by the MenuState name
        // petDetailsPanel.
        AddPanel(canvas, "petDetailsPanel");
        GameObject endLocation = AddPanel(canvas, "EndLocationMenu");
        ui.TitleEndLocation = AddText(endLocation, "TitleEndLocation");
        AddButton(endLocation, "Back").onClick.AddListener(() =>
        {
            gameManager.EndLocation();
            gameManager.DestroyAllProjectiles();
        });
        GameObject abilityMenu = AddPanel(canvas, "AbilityMenu");
        // There are three buttons, so ShowAbilityMenu draws three different ability types. The
        // private fields of each AbilityButtonUI are filled by name, as the inspector would fill
        // them.
        AbilityButtonUI[] abilityButtons = new AbilityButtonUI[3];
        for (int i = 0; i < abilityButtons.Length; i++)
        {
            Button button = AddButton(abilityMenu, "Ability" + i);
            abilityButtons[i] = button.gameObject.AddComponent<AbilityButtonUI>();
            Set(abilityButtons[i], "abilityNameText", AddText(button.gameObject, "Name"));
            Set(abilityButtons[i], "abilityDescriptionText", AddText(button.gameObject, "Description"));
            Set(abilityButtons[i], "abilityButton", button);
            Set(abilityButtons[i], "abilityIcon", button.gameObject.AddComponent<Image>());
        }
        // menuPanels is copied from panels here, so PlayerPanel and ScreenFader, which are made
        // afterwards, are not panels UIManager can open by name. Screen still prints them when
        // they are active.
        Set(ui, "menuPanels", panels.ToArray());
        Set(ui, "playerPanel", AddPanel(canvas, "PlayerPanel"));
        Set(ui, "abilityButtons", abilityButtons);
        Set(ui, "pet", pet);
        locationManager.screenFader = AddPanel(canvas, "ScreenFader").AddComponent<Image>();
    }

    /// <summary>
    /// Each enemy gets a collider of radius 0.5 that is not a trigger, and a body so that forces
    /// can move it. The new() constraint lets AddComponent make T.
    /// </summary>
    private static GameObject Enemy<T>(Transform prefabs) where T : Enemy, new()
    {
        GameObject enemy = Body(typeof(T).Name, prefabs, 0.5f);
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<T>();
        return enemy;
    }

    private static GameObject Body(string name, Transform parent, float radius)
    {
        GameObject body = new GameObject(name);
        body.transform.SetParent(parent);
        body.AddComponent<SpriteRenderer>();
        if (radius > 0)
            body.AddComponent<CircleCollider2D>().radius = radius;
        return body;
    }

    /// <summary>
    /// The player's spawn point at the centre; spawn points at 2, 6, 7 and 8 units from it.
    /// </summary>
    private static LocationManager.LocationInfo Location(string name, Vector3 centre)
    {
        GameObject location = new GameObject(name);
        location.transform.position = centre;
        Transform spawn = new GameObject(name + "Spawn").transform;
        spawn.SetParent(location.transform);
        spawn.position = centre;
        int n = 0;
        // The offsets are added after SetParent, so they are world positions: Desert's first point
        // is at (32, 0) and its last at (22, 0).
        foreach (Vector3 offset in new[] { new Vector3(2, 0, 0), new Vector3(6, 0, 0), new Vector3(0, 7, 0), new Vector3(-8, 0, 0) })
        {
            GameObject point = new GameObject("SpawnPoint" + ++n) { tag = "SpawnPoint" };
            point.transform.SetParent(location.transform);
            point.transform.position = centre + offset;
        }
        return new LocationManager.LocationInfo { locationName = name, locationObject = location, spawnPoint = spawn };
    }

    private static GameObject AddPanel(Transform canvas, string name)
    {
        GameObject panel = new GameObject(name);
        panel.transform.SetParent(canvas);
        panel.SetActive(false);
        panels.Add(panel);
        return panel;
    }

    private static Button AddButton(GameObject panel, string name)
    {
        GameObject button = new GameObject(name);
        button.transform.SetParent(panel.transform);
        return button.AddComponent<Button>();
    }

    private static TextMeshProUGUI AddText(GameObject parent, string name)
    {
        GameObject text = new GameObject(name);
        text.transform.SetParent(parent.transform);
        return text.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Sets a field as the scene loader sets the inspector's values.
    /// </summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Always runs at least one frame, then adds frames while the time run stays short of seconds,
    /// with 0.001 s of slack for the error of summing 1/60. Run(1) runs 60 frames, and Run(0) or
    /// Run(1/60) runs one.
    /// </summary>
    public static void Run(float seconds)
    {
        Engine.RunFrame(1 / 60f);
        for (float time = 1 / 60f; time < seconds - 0.001f; time += 1 / 60f)
            Engine.RunFrame(1 / 60f);
    }

    /// <summary>
    /// Clicks the button on the active object of that name.
    /// </summary>
    public static bool Click(string name)
    {
        // Only objects active in the hierarchy are searched, and the first of several equal names
        // wins.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        button?.onClick.Invoke();
        return button != null;
    }

    /// <summary>
    /// What a screen would show: the active panels with their texts, and each sprite's name and position.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder($"--- {Time.time:0.00} s\n");
        foreach (GameObject panel in panels.Where(p => p.activeSelf))
        {
            screen.Append('[').Append(panel.name).Append(']');
            // Skip(1) drops the panel's own Transform, which comes first. Deeper children follow
            // their parent, so an ability button's name is followed by its two texts.
            foreach (Transform child in panel.GetComponentsInChildren<Transform>().Skip(1))
            {
                TextMeshProUGUI text = child.GetComponent<TextMeshProUGUI>();
                screen.Append(text == null ? $" {child.name}" : $" \"{text.text}\"");
            }
            screen.AppendLine();
        }
        foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
            screen.Append(FormattableString.Invariant($"{sprite.name} ({sprite.transform.position.x:0.0}, {sprite.transform.position.y:0.0})  "));
        return screen.AppendLine().ToString();
    }
}
