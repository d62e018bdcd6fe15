/// <summary>
/// The menu on screen; in MainMenu, EndLocationMenu and AbilityMenu Escape and Tab do nothing.
/// </summary>
public enum MenuState
{
    None,
    MainMenu,
    ChooseLocationMenu,
    PauseMenu,
    PetMenu,
    petDetailsPanel,
    EndLocationMenu,
    AbilityMenu
}
