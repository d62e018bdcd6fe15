/*
 * Defines a pet upgrade asset holding a display name, description, icon and one of four effect
 * kinds. ApplyEffect either reads a base stat from the target pet and writes a scaled value back
 * through the pet's setter, or switches on a shot mode. CreateAbility builds an instance at
 * runtime and fills in the Russian name and description for the chosen kind, leaving the icon
 * unset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewAbility", menuName = "Game/Ability")]
public class Ability : ScriptableObject
{
    public enum AbilityType
    {
        DamageBoost,
        FireRateBoost,
        DoubleShot,
        PierceShot
    }

    [SerializeField] private string abilityName;
    [SerializeField] private string description;
    [SerializeField] private Sprite icon;
    [SerializeField] private AbilityType abilityType;

    public string GetName() => abilityName;
    public string GetDescription() => description;
    public Sprite GetIcon() => icon;
    public AbilityType GetAbilityType() => abilityType;

    /// <summary>
    /// Boosts are computed from the pet's base values, not from whatever was set before.
    /// Mathf.RoundToInt rounds halves to even: base damage 7 gives 10.5, which becomes 10, while
    /// base 10 gives exactly 15. A base fire rate of 1.0 becomes 0.7.
    /// </summary>
    public void ApplyEffect(Pet targetPet)
    {
        switch (abilityType)
        {
            case AbilityType.DamageBoost:
                int newDamage = Mathf.RoundToInt(targetPet.GetBaseDamage() * 1.5f);
                targetPet.SetDamage(newDamage);
                break;

            case AbilityType.FireRateBoost:
                float newFireRate = targetPet.GetBaseFireRate() * 0.7f;
                targetPet.SetFireRate(newFireRate);
                break;

            case AbilityType.DoubleShot:
                targetPet.EnableDoubleShot();
                break;

            case AbilityType.PierceShot:
                targetPet.EnablePierceShot();
                break;
        }
    }

    /// <summary>
    /// The icon stays null here, so AbilityButtonUI keeps whatever sprite its icon image already
    /// had.
    /// </summary>
    public static Ability CreateAbility(AbilityType type)
    {
        Ability ability = ScriptableObject.CreateInstance<Ability>();
        ability.abilityType = type;

        switch (type)
        {
            case AbilityType.DamageBoost:
                ability.abilityName = "Урон +50%";
                ability.description = "Увеличивает урон питомца на 50%";
                break;

            case AbilityType.FireRateBoost:
                ability.abilityName = "Скорострельность +50%";
                ability.description = "Увеличивает скорость стрельбы на 50%";
                break;

            case AbilityType.DoubleShot:
                ability.abilityName = "Двойной выстрел";
                ability.description = "Питомец стреляет двумя снарядами";
                break;

            case AbilityType.PierceShot:
                ability.abilityName = "Пронзающий выстрел";
                ability.description = "Снаряды пробивают врагов";
                break;
        }

        return ability;
    }
}
