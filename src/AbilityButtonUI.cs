/*
 * Binds one ability choice to a button. Initialize copies the ability's text and icon into
 * whichever UI fields are assigned, then wires the click to report the ability and its slot index
 * back to the UIManager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AbilityButtonUI : MonoBehaviour
{
    [Header("UI Components")]
    [SerializeField] private TextMeshProUGUI abilityNameText;
    [SerializeField] private TextMeshProUGUI abilityDescriptionText;
    [SerializeField] private Button abilityButton;
    [SerializeField] private Image abilityIcon;

    private Ability currentAbility;
    private int abilityIndex;
    private UIManager uiManager;

    public void Initialize(Ability ability, int index, UIManager manager)
    {
        currentAbility = ability;
        abilityIndex = index;
        uiManager = manager;

        if (abilityNameText != null)
            abilityNameText.text = ability.GetName();

        if (abilityDescriptionText != null)
            abilityDescriptionText.text = ability.GetDescription();

        if (abilityIcon != null && ability.GetIcon() != null)
            abilityIcon.sprite = ability.GetIcon();

        if (abilityButton != null)
        {
            // Listeners are cleared first so that reusing the same button for a new ability does
            // not also fire the previous callback.
            abilityButton.onClick.RemoveAllListeners();
            abilityButton.onClick.AddListener(OnAbilitySelected);
        }
    }

    public void OnAbilitySelected()
    {
        uiManager.OnAbilitySelected(currentAbility, abilityIndex);
    }
}
