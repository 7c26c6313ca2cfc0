using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.Yahtzee;

/// <summary>
/// Represents a player's turn in Yahtzee, tracking rolls and held dice.
/// </summary>
public sealed class YahtzeeTurn
{
    private readonly IDiceRoller _roller;

    /// <summary>
    /// Gets the number of rolls remaining in this turn. Default is 3 at the start.
    /// </summary>
    public int RollsRemaining { get; private set; } = 3;

    /// <summary>
    /// Values stay 0 until the first roll, so scoring an unrolled turn would see five zeros.
    /// </summary>
    private readonly int[] _dice = new int[5];
    private readonly bool[] _held = new bool[5];

    public YahtzeeTurn(IDiceRoller? roller = null)
    {
        _roller = roller ?? new DiceRoller();
    }

    /// <summary>
    /// Gets a read-only view of the current dice values (0 if unrolled).
    /// </summary>
    public IReadOnlyList<int> Dice => Array.AsReadOnly(_dice);

    /// <summary>
    /// Gets a read-only view of which dice are being held.
    /// </summary>
    public IReadOnlyList<bool> Held => Array.AsReadOnly(_held);

    /// <summary>
    /// Rolls all dice that are not currently held. Decrements RollsRemaining.
    /// </summary>
    public IReadOnlyList<int> Roll()
    {
        // Three rolls per turn, with the check before any die changes so a refused roll leaves the
        // dice intact.
        if (RollsRemaining <= 0)
        {
            throw new InvalidOperationException("No rolls remaining in this turn.");
        }

        for (int i = 0; i < 5; i++)
        {
            if (!_held[i])
            {
                // Held dice keep their value, and holds persist across rolls until Unhold is
                // called.
                _dice[i] = _roller.RollOnce(DiceType.D6);
            }
        }

        RollsRemaining--;
        return Dice;
    }

    /// <summary>
    /// Marks dice as held so they won't be re-rolled next time.
    /// </summary>
    /// <param name="indices">Zero-based indices of the dice to hold.</param>
    public void Hold(params int[] indices)
    {
        foreach (var index in indices)
        {
            // Out of range indices are ignored silently rather than throwing, and holding twice
            // has no further effect.
            if (index >= 0 && index < 5)
            {
                _held[index] = true;
            }
        }
    }

    /// <summary>
    /// Releases hold on dice so they will be re-rolled next time.
    /// </summary>
    /// <param name="indices">Zero-based indices of the dice to release.</param>
    public void Unhold(params int[] indices)
    {
        foreach (var index in indices)
        {
            if (index >= 0 && index < 5)
            {
                _held[index] = false;
            }
        }
    }
}
