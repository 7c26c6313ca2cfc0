/*
 * Contract shared by RPG rollers: parse notation, roll with advantage or disadvantage, or count
 * successes in a dice pool.
 */
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Rpg;

/// <summary>Common interface for all RPG dice systems.</summary>
public interface IRpgDiceRoller
{
    RpgRollResult Roll(string notation);
    RpgRollResult RollAdvantage(DiceType die = DiceType.D20, int modifier = 0);
    RpgRollResult RollDisadvantage(DiceType die = DiceType.D20, int modifier = 0);

    /// <summary>
    /// By default the pool uses d10s with a target of 8, and both flags start off.
    /// </summary>
    RpgRollResult RollPool(int poolSize,
        DiceType die = DiceType.D10,
        int targetSuccess = 8,
        bool explodeTens = false,
        bool onesSubtract = false);
}
