/*
 * Resolves 3d6 roll-under skill checks and minimum-clamped damage rolls through the RPG roller.
 * The skill check compares the roll with skill plus modifier, runs both critical tests against
 * that target, and rebuilds the description with the margin.
 */
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Rpg;

public sealed class GurpsSystem(IRpgDiceRoller? rpgRoller = null)
{

    private readonly IRpgDiceRoller _rpgRoller = rpgRoller ?? new RpgDiceRoller();

    public RpgRollResult RollSkillCheck(int effectiveSkill, int modifier = 0)
    {
        var baseRoll = _rpgRoller.Roll("3d6");
        var totalRoll = baseRoll.Total;
        // The modifier shifts the target, not the roll, so skill 12 with mod -2 must roll 10 or
        // less.
        var targetNumber = effectiveSkill + modifier;

        var margin = targetNumber - totalRoll;

        // Both critical tests get the adjusted target, so modifiers can move the 5, 6 and 17
        // thresholds.
        var isCritSuccess = IsCriticalSuccess(totalRoll, targetNumber);
        var isCritFailure = IsCriticalFailure(totalRoll, targetNumber);

        // Standard GURPS success: roll must be <= target number and below 17 (or successful crit
        // override)
        var isSuccess = !isCritFailure && (isCritSuccess || totalRoll <= targetNumber && totalRoll < 17);

        // Margin is target minus roll, so positive means success by that much; a failure shows its
        // margin as it stands, negative unless a 17 failed at a target of 17 or more.
        var outcome = isCritSuccess ? $"CRITICAL SUCCESS (Margin {margin:+0;-0})"
            : isCritFailure ? $"CRITICAL FAILURE (Margin {margin})"
                            : isSuccess ? $"SUCCESS (Margin +{margin})"
                                        : $"FAILURE (Margin {margin})";

        var skillStr = modifier != 0 ? $" (skill {effectiveSkill} + mod {modifier} = {targetNumber})" : $" (skill {targetNumber})";
        var newDesc = $"Rolled 3d6 = {totalRoll}{skillStr} -> {outcome}";

        // Total stays the bare 3d6 sum; the modifier is recorded but never added to it.
        return baseRoll with
        {
            Total = totalRoll,
            Modifier = modifier,
            IsCriticalSuccess = isCritSuccess,
            IsCriticalFailure = isCritFailure,
            Description = newDesc
        };
    }

    public RpgRollResult RollDamage(string damageNotation, int minimumDamage = 1)
    {
        var result = _rpgRoller.Roll(damageNotation);
        // A total below the minimum is raised to it, so a -1 total with the default minimum of 1
        // becomes 1 and gains the adjustment note.
        var finalTotal = Math.Max(minimumDamage, result.Total);

        var newDesc = finalTotal != result.Total
            ? $"{result.Description} -> Adjusted to minimum damage {finalTotal}"
            : result.Description;

        return result with { Total = finalTotal, Description = newDesc };
    }

    public static bool IsCriticalSuccess(int roll, int effectiveSkill)
    {
        if (roll is 3 or 4)
        {
            return true;
        }

        // A 5 or a 6 is critical only at targets of 15 or 16 and up respectively.
        if (roll == 5 && effectiveSkill >= 15)
        {
            return true;
        }

        if (roll == 6 && effectiveSkill >= 16)
        {
            return true;
        }

        return false;
    }

    public static bool IsCriticalFailure(int roll, int effectiveSkill)
    {
        if (roll == 18)
        {
            return true;
        }

        if (roll == 17 && effectiveSkill <= 15)
        {
            return true;
        }

        // Missing the target by 10 or more is also a critical failure, e.g. a roll of 15 against a
        // target of 5.
        if (roll - effectiveSkill >= 10)
        {
            return true;
        }

        return false;
    }
}
