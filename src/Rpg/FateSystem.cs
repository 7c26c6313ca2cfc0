/*
 * Rolls four Fate dice with a signed modifier through the RPG roller and appends the ladder name
 * for the total to the description.
 */
namespace Galvaza.Shared.Dice.Rpg;

public sealed class FateSystem(IRpgDiceRoller? rpgRoller = null)
{
    private readonly IRpgDiceRoller _rpgRoller = rpgRoller ?? new RpgDiceRoller();

    public RpgRollResult RollFate(int modifier = 0)
    {
        var notation = modifier >= 0 ? $"4dF+{modifier}" : $"4dF{modifier}";
        var result = _rpgRoller.Roll(notation);
        var ladder = GetLadderRating(result.Total);

        var newDesc = result.Description + " (" + ladder + ")";
        return result with { Description = newDesc };
    }

    /// <summary>
    /// Any total of 8 or more reads Legendary, and anything below -2 falls to Abysmal with its own
    /// number, e.g. -4 gives "Abysmal (-4)".
    /// </summary>
    public static string GetLadderRating(int totalScore) => totalScore switch
    {
        >= 8 => "Legendary (+8)",
        7  => "Epic (+7)",
        6  => "Fantastic (+6)",
        5  => "Superb (+5)",
        4  => "Great (+4)",
        3  => "Good (+3)",
        2  => "Fair (+2)",
        1  => "Average (+1)",
        0  => "Mediocre (+0)",
        -1 => "Poor (-1)",
        -2 => "Terrible (-2)",
        _  => $"Abysmal ({totalScore})"
    };
}
