/*
 * Resolves d20-style checks. Each roll method gets its result from the RPG roller, and when a
 * positive DC is given, only the description is rewritten with a success or failure verdict;
 * ability scores come from keep-three notation.
 */
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Rpg;

public sealed class D20System(IRpgDiceRoller? rpgRoller = null)
{
    private readonly IRpgDiceRoller _rpgRoller = rpgRoller ?? new RpgDiceRoller();

    public RpgRollResult RollCheck(int modifier = 0, int dc = 0)
    {
        // A negative modifier already carries its minus sign, so -2 gives "1d20-2" while 3 gives
        // "1d20+3".
        var notation = modifier >= 0 ? $"1d20+{modifier}" : $"1d20{modifier}";
        var result = _rpgRoller.Roll(notation);

        // A DC of zero or below means no target; otherwise meeting it counts, so a total of 15
        // against DC 15 succeeds.
        if (dc > 0)
        {
            var isSuccess = result.Total >= dc;
            var newDesc = $"{result.Description} vs DC {dc} -> {(isSuccess ? "SUCCESS" : "FAILURE")}";
            return result with { Description = newDesc };
        }

        return result;
    }

    public RpgRollResult RollAdvantage(int modifier = 0, int dc = 0)
    {
        var result = _rpgRoller.RollAdvantage(DiceType.D20, modifier);

        if (dc > 0)
        {
            var isSuccess = result.Total >= dc;
            var newDesc = $"{result.Description} vs DC {dc} -> {(isSuccess ? "SUCCESS" : "FAILURE")}";
            return result with { Description = newDesc };
        }
        return result;
    }

    public RpgRollResult RollDisadvantage(int modifier = 0, int dc = 0)
    {
        var result = _rpgRoller.RollDisadvantage(DiceType.D20, modifier);

        if (dc > 0)
        {
            var isSuccess = result.Total >= dc;
            var newDesc = $"{result.Description} vs DC {dc} -> {(isSuccess ? "SUCCESS" : "FAILURE")}";
            return result with { Description = newDesc };
        }

        return result;
    }

    public RpgRollResult RollAbilityScore()
    {
        return _rpgRoller.Roll("4d6k3");
    }

    public IReadOnlyList<int> GenerateAbilityScores()
    {
        var scores = new int[6];
        for (var i = 0; i < 6; i++)
        {
            scores[i] = RollAbilityScore().Total;
        }
        // Wrapped read-only so callers cannot overwrite the six rolled scores.
        return Array.AsReadOnly(scores);
    }
}
