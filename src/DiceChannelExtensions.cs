using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

/// <summary>
/// Creates an async-enabled result channel from number generation objects.
/// </summary>
public static class DiceChannelExtensions
{
    /// <summary>
    /// Creates a DiceChannel from a die-type directly.
    /// </summary>
    /// <param name="die">The type of the die, which defaults to six-sided.</param>
    /// <param name="capacity">Number of values to pre-roll and hold in a queue.</param>
    /// <param name="roller">Random number generator source.</param>
    /// <param name="cancellationToken">Operation specific cancellation handle.</param>
    /// <returns>In-memory queue of randomized values.</returns>
    public static IDiceChannel CreateChannel(this DiceType die,
                                             int capacity = 500,
                                             IDiceRoller? roller = null,
                                             CancellationToken cancellationToken = default) =>
        new DiceChannel(die, capacity, roller, cancellationToken);
    /// <summary>
    /// Creates a DiceChannel from a roller when a non-default (typed) die-type is configured.
    /// </summary>
    /// <param name="roller">Random number generator source.</param>
    /// <param name="die">The type of the die, which defaults to six-sided.</param>
    /// <param name="capacity">Number of values to pre-roll and hold in a queue.</param>
    /// <param name="cancellationToken">Operation specific cancellation handle.</param>
    /// <returns>In-memory queue of randomized values.</returns>
    /// <exception cref="ArgumentNullException">Configured random number generator is unacceptable.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Capacity cannot be zero or less.</exception>
    public static IDiceChannel CreateChannel(this IDiceRoller roller,
                                             DiceType die = DiceType.D6,
                                             int capacity = 500,
                                             CancellationToken cancellationToken = default)
    {
        // The die-type overload has no such check because a null roller there means the default
        // DiceRoller.
        ArgumentNullException.ThrowIfNull(roller);
        // Capacity validation happens in the DiceChannel constructor, which throws for zero or
        // negative values.
        return new DiceChannel(die, capacity, roller, cancellationToken);
    }
}
