/*
 * Rolls dice from a Random source, defaulting to Random.Shared, and builds endless streams and
 * fixed-size arrays out of single rolls.
 */
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

/// <summary>
/// Default generated number tracker.
/// </summary>
public sealed class DiceRoller(Random? rnd = null) : IDiceRoller
{
    private readonly Random _rnd = rnd ?? Random.Shared;

    /// <inheritdoc />
    public int RollOnce(DiceType die = DiceType.D6)
    {
        // Next(n) returns 0 to n-1, so adding one maps the die's numeric value n onto faces 1 to
        // n.
        return _rnd.Next((int)die) + 1;
    }

    /// <inheritdoc />
    public IEnumerable<int> Roll(DiceType die = DiceType.D6)
    {
        while (true)
        {
            yield return RollOnce(die);
        }
    }

    /// <inheritdoc />
    public IReadOnlyList<int> RollMany(int count, DiceType die = DiceType.D6)
    {
        // Zero is allowed and gives an empty array.
        ArgumentOutOfRangeException.ThrowIfNegative(count);

        var results = new int[count];

        for (var i = 0; i < count; i++)
        {
            results[i] = RollOnce(die);
        }

        return results;
    }
}
