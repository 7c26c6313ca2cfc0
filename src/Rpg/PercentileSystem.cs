using System;

namespace Galvaza.Shared.Dice.Rpg;

/// <summary>
/// Standard Percentile System (d100) for games like Call of Cthulhu (CoC) and BRP/Runequest.
/// </summary>
public sealed class PercentileSystem
{
    private readonly IRpgDiceRoller _rpgRoller;

    /// <summary>
    /// Initializes a new instance of the <see cref="PercentileSystem"/> class.
    /// </summary>
    /// <param name="rpgRoller">The RPG dice roller to use.</param>
    public PercentileSystem(IRpgDiceRoller? rpgRoller = null)
    {
        _rpgRoller = rpgRoller ?? new RpgDiceRoller();
    }

    /// <summary>
    /// Resolves a percentile (d100) skill check against a target skill.
    /// Implements standard CoC success levels (Regular, Hard, Extreme, Critical/Fumble).
    /// </summary>
    /// <param name="targetSkill">Effective skill level (0-100).</param>
    /// <param name="modifier">Situational difficulty modifier (e.g. -20 for hard atmosphere).</param>
    /// <returns>An <see cref="RpgRollResult"/> with formatted output.</returns>
    public RpgRollResult RollCheck(int targetSkill, int modifier = 0)
    {
        // Total comes from the roller's parse of "1d100", so the result keeps its rolls and
        // notation and only Total, the crit flags and Description are replaced below.
        RpgRollResult rollResult = _rpgRoller.Roll("1d100");
        int roll = rollResult.Total;

        // Adjust target skill by modifier, ensuring a minimum of 1%
        int effectiveSkill = Math.Max(1, targetSkill + modifier);

        string levelDescription;
        // && binds tighter than ||, so a 1 is always critical, and otherwise the roll must be both
        // within a fifth of skill and at most 5. With skill 60 a 5 is critical but a 12 is only
        // extreme.
        bool isCritical = roll == 1 || roll <= (effectiveSkill / 5) && roll <= 5;
        // Below skill 50 any roll of 96 to 100 fumbles; at 50 or more only 100 does. A fumble is
        // reported only when the roll also fails.
        bool isFumble = roll >= 96 && (effectiveSkill < 50 || roll == 100) && roll > effectiveSkill;

        // The success bands are tested from narrowest to widest, so the first match is the best
        // level that applies. Moving a branch would let a wider band hide a narrower one.
        if (isCritical)
        {
            levelDescription = "CRITICAL SUCCESS";
        }
        else if (roll <= (effectiveSkill / 5))
        {
            levelDescription = "EXTREME SUCCESS";
        }
        else if (roll <= (effectiveSkill / 2))
        {
            levelDescription = "HARD SUCCESS";
        }
        else if (roll <= effectiveSkill)
        {
            levelDescription = "REGULAR SUCCESS";
        }
        else if (isFumble)
        {
            levelDescription = "FUMBLE";
        }
        else
        {
            levelDescription = "FAILURE";
        }

        // The modifier text shows the clamped effective skill, so skill 10 with mod -20 prints "=
        // 1", not -10.
        string modifierStr = modifier != 0 ? $" (skill {targetSkill} + mod {modifier} = {effectiveSkill})" : $" (target {targetSkill})";
        string description = $"Rolled d100 = {roll}{modifierStr} -> {levelDescription}";

        return rollResult with
        {
            Total = roll,
            IsCriticalSuccess = isCritical,
            IsCriticalFailure = isFumble,
            Description = description
        };
    }
}
