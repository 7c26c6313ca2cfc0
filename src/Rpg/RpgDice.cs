using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Rpg;

/// <summary>
/// High-level static API for RPG dice notations and systems.
/// </summary>
public static class RpgDice
{
    /// <summary>
    /// Every system below shares this one roller instance, so all static calls draw from the same
    /// underlying dice roller.
    /// </summary>
    private static readonly RpgDiceRoller Roller = new();
    private static readonly D20System D20 = new(Roller);
    private static readonly FateSystem Fate = new(Roller);
    private static readonly WorldOfDarknessSystem WoD = new(Roller);
    private static readonly PercentileSystem Percentile = new(Roller);
    private static readonly PbtaSystem Pbta = new(Roller);
    private static readonly GurpsSystem Gurps = new(Roller);

    /// <summary>
    /// Rolls a standard RPG dice expression (e.g. "4d6kh3+2").
    /// </summary>
    public static RpgRollResult Roll(string notation) => Roller.Roll(notation);

    /// <summary>
    /// Rolls 2d20 keep highest, plus modifier (Advantage).
    /// </summary>
    public static RpgRollResult RollAdvantage(int modifier = 0, int dc = 0) => D20.RollAdvantage(modifier, dc);

    /// <summary>
    /// Rolls 2d20 keep lowest, plus modifier (Disadvantage).
    /// </summary>
    public static RpgRollResult RollDisadvantage(int modifier = 0, int dc = 0) => D20.RollDisadvantage(modifier, dc);

    /// <summary>
    /// Rolls a Fate/Fudge check (4dF), plus skill modifier.
    /// </summary>
    public static RpgRollResult RollFate(int modifier = 0) => Fate.RollFate(modifier);

    /// <summary>
    /// Rolls a dice pool of d10s for Vampire: The Masquerade.
    /// </summary>
    public static RpgRollResult RollPool(int poolSize, int targetDifficulty = 8, bool explodeTens = true, bool onesSubtract = true) => WoD.RollPool(poolSize, targetDifficulty, explodeTens, onesSubtract);

    /// <summary>
    /// Rolls a d100 percentile check for Call of Cthulhu.
    /// </summary>
    public static RpgRollResult RollPercentile(int targetSkill, int modifier = 0) => Percentile.RollCheck(targetSkill, modifier);

    /// <summary>
    /// Rolls 2d6 plus modifier for Powered by the Apocalypse (Apocalypse World).
    /// </summary>
    public static RpgRollResult Roll2D6(int statModifier = 0) => Pbta.Roll2D6(statModifier);

    /// <summary>
    /// Rolls a skill check (3d6) against effective skill for GURPS.
    /// </summary>
    public static RpgRollResult RollGurps(int effectiveSkill, int modifier = 0) => Gurps.RollSkillCheck(effectiveSkill, modifier);

    /// <summary>
    /// Rolls damage notation for GURPS with minimum damage calculation.
    /// </summary>
    public static RpgRollResult RollGurpsDamage(string damageNotation, int minimumDamage = 1) => Gurps.RollDamage(damageNotation, minimumDamage);
}
