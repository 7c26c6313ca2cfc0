using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

/// <summary>Non-generic dice roller for any standard die size.</summary>
public interface IDiceRoller
{
    /// <summary>
    /// Every die size defaults to D6 when not given.
    /// </summary>
    int RollOnce(DiceType die = DiceType.D6);
    /// <summary>
    /// Yields rolls lazily; a consumer must bound how many it takes.
    /// </summary>
    IEnumerable<int> Roll(DiceType die = DiceType.D6);
    IReadOnlyList<int> RollMany(int count, DiceType die = DiceType.D6);
}

/// <summary>Typed dice roller for compile-time known die sizes.</summary>
public interface IDiceRoller<TDice>
{
    /// <summary>
    /// Fixed per instance; the generic argument itself carries no size.
    /// </summary>
    DiceType DieType { get; }
    int RollOnce();
    IEnumerable<int> Roll();
    IReadOnlyList<int> RollMany(int count);
}
