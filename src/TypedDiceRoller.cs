using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

/// <summary>
/// Overrides general random number generation logic in exchange for a specific die.
/// </summary>
/// <typeparam name="TDice">Generic tag for identifying the type of object.</typeparam>
/// <param name="dieType">Specific type of die that is being generated.</param>
/// <param name="roller">Number generation service provided by non-overridden logic.</param>
public sealed class TypedDiceRoller<TDice>(DiceType dieType, IDiceRoller? roller = null) : IDiceRoller<TDice>
{
    /// <summary>
    /// Without an explicit roller each instance gets its own DiceRoller over Random.Shared.
    /// </summary>
    private readonly IDiceRoller _roller = roller ?? new DiceRoller();

    /// <summary>
    /// Gets the specific kind of die being rolled by this object.
    /// </summary>
    public DiceType DieType { get; } = dieType;

    /// <inheritdoc/>
    public int RollOnce() => _roller.RollOnce(DieType);

    /// <inheritdoc/>
    public IEnumerable<int>Roll() => _roller.Roll(DieType);

    /// <inheritdoc/>
    public IReadOnlyList<int> RollMany(int count) => _roller.RollMany(count, DieType);
}
