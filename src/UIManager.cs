/*
 * Keeps which menu is current and switches panels in menuPanels on and off, finding each by the
 * text of its MenuState value, so every panel must be named exactly after one. Showing a menu
 * never hides another: ShowChooseLocationMenu closes the main menu first, while ShowPetDetails
 * leaves PetMenu open beneath. At each level the ability buttons are filled with distinct random
 * abilities. Choosing one applies it to the pet, closes the menu and unpauses through GameManager.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Shows and hides the menu panels, each named after its MenuState, and keeps the current menu.
/// </summary>
public class UIManager : MonoBehaviour
{
    [Header("Панели меню")]
    [SerializeField] private GameObject[] menuPanels;

    [SerializeField] private GameObject playerPanel;

    public TextMeshProUGUI TitleEndLocation;

    [Header("Меню способностей")]
    [SerializeField] private AbilityButtonUI[] abilityButtons;

    [SerializeField] private Pet pet;

    public MenuState CurrentMenu { get; private set; }

    private void Start()
    {
        GoToMainMenu();
    }

    private void ShowMenu(MenuState state)
    {
        // A name with no matching panel makes GetPanel give null, and SetActive then throws.
        GetPanel(state.ToString()).SetActive(true);
        CurrentMenu = state;
    }

    private GameObject GetPanel(string menuName) => System.Array.Find(menuPanels, panel => panel.name == menuName);

    /// <summary>
    /// Only closing the current menu leaves no menu open.
    /// </summary>
    public void CloseMenu(string menuName)
    {
        GetPanel(menuName).SetActive(false);
        if (CurrentMenu.ToString() == menuName)
            CurrentMenu = MenuState.None;
    }

    public void GoToMainMenu() => ShowMenu(MenuState.MainMenu);

    public void ShowChooseLocationMenu()
    {
        CloseMenu("MainMenu");
        ShowMenu(MenuState.ChooseLocationMenu);
    }

    public void ShowPauseMenu() => ShowMenu(MenuState.PauseMenu);

    public void ShowPetMenu() => ShowMenu(MenuState.PetMenu);

    public void ShowPetDetails() => ShowMenu(MenuState.petDetailsPanel);

    public void ClosePetDetails()
    {
        CloseMenu("petDetailsPanel");
        // PetMenu was never closed under the details, so the state goes back to it directly.
        CurrentMenu = MenuState.PetMenu;
    }

    public void ShowEndLocationMenu() => ShowMenu(MenuState.EndLocationMenu);

    public void ShowPlayerPanel(bool show) => playerPanel.SetActive(show);

    /// <summary>
    /// Each button gets an ability of a different random type; the buttons are reused at every level.
    /// </summary>
    public void ShowAbilityMenu()
    {
        var types = new System.Collections.Generic.List<Ability.AbilityType>(
            (Ability.AbilityType[])System.Enum.GetValues(typeof(Ability.AbilityType)));

        for (int i = 0; i < abilityButtons.Length; i++)
        {
            // Each pick is removed from types, so no two buttons share a type; this needs at least
            // as many AbilityType values as there are buttons.
            int pick = Random.Range(0, types.Count);
            abilityButtons[i].Initialize(Ability.CreateAbility(types[pick]), i, this);
            types.RemoveAt(pick);
        }

        ShowMenu(MenuState.AbilityMenu);
    }

    public void OnAbilitySelected(Ability ability, int index)
    {
        ability.ApplyEffect(pet);
        CloseMenu("AbilityMenu");
        GameManager.Instance.UnMakePause();
        Debug.Log($"Выбрана способность {index + 1}: {ability.GetName()}");
    }
}
