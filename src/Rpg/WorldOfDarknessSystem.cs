using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Rpg;

/// <summary>
/// World of Darkness (WoD) Dice Pool system.
/// Rolls pools of d10s with target difficulty thresholds, exploding 10s, and 1s-subtraction (Botch rule).
/// Used in Vampire: the Masquerade (VtM).
/// </summary>
public sealed class WorldOfDarknessSystem
{
    private readonly IRpgDiceRoller _rpgRoller;

    /// <summary>
    /// Initializes a new instance of the <see cref="WorldOfDarknessSystem"/> class.
    /// </summary>
    /// <param name="rpgRoller">The RPG dice roller to use.</param>
    public WorldOfDarknessSystem(IRpgDiceRoller? rpgRoller = null)
    {
        _rpgRoller = rpgRoller ?? new RpgDiceRoller();
    }

    /// <summary>
    /// Rolls a World of Darkness dice pool.
    /// Standard target is 8, exploding 10s (rolling again on 10), and subtracting successes for 1s (botch).
    /// </summary>
    /// <param name="poolSize">Number of d10s in the pool.</param>
    /// <param name="targetDifficulty">Target number to succeed (default 8).</param>
    /// <param name="explodeTens">If true, rolling a 10 grants an extra, re-rollable die (default true).</param>
    /// <param name="onesSubtract">If true, rolling a 1 subtracts a success/automatic success (default true).</param>
    /// <returns>An <see cref="RpgRollResult"/> containing net successes and description.</returns>
    public RpgRollResult RollPool(int poolSize, int targetDifficulty = 8, bool explodeTens = true, bool onesSubtract = true)
    {
        // The die is always a d10 here, so explosions happen on tens and only targetDifficulty
        // changes the threshold.
        return _rpgRoller.RollPool(poolSize, DiceType.D10, targetDifficulty, explodeTens, onesSubtract);
    }
}
