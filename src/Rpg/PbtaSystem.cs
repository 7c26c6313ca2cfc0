/*
 * Rolls 2d6 plus a signed stat modifier through the RPG roller and labels the total with one of
 * three outcome bands.
 */
namespace Galvaza.Shared.Dice.Rpg;

public sealed class PbtaSystem(IRpgDiceRoller? rpgRoller = null)
{
    private readonly IRpgDiceRoller _rpgRoller = rpgRoller ?? new RpgDiceRoller();
    public RpgRollResult Roll2D6(int statModifier = 0)
    {
        var notation = statModifier >= 0 ? $"2d6+{statModifier}" : $"2d6{statModifier}";
        var result = _rpgRoller.Roll(notation);

        // Totals below 7, including negatives from large penalties, all count as a miss.
        var outcome = result.Total switch
        {
            >= 10 => "FULL SUCCESS (10+)",
            >= 7 => "PARTIAL SUCCESS / COMPROMISE (7-9)",
            _ => "MISS / TROUBLE (6-)"
        };

        var newDesc = result.Description + " -> " + outcome;
        return result with { Description = newDesc };
    }
}
