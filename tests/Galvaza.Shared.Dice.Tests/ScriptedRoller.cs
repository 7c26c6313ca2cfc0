using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Tests;

/// <summary>Test helper: returns the given values in order, starting again after the last one.</summary>
internal sealed class ScriptedRoller(params int[] values) : IDiceRoller
{
    private int _next;

    /// <summary>The die asked for on each roll, in order.</summary>
    public List<DiceType> Asked { get; } = [];

    public int RollOnce(DiceType die = DiceType.D6)
    {
        Asked.Add(die);
        return values[_next++ % values.Length];
    }

    public IEnumerable<int> Roll(DiceType die = DiceType.D6)
    {
        while (true)
        {
            yield return RollOnce(die);
        }
    }

    public IReadOnlyList<int> RollMany(int count, DiceType die = DiceType.D6)
        => Enumerable.Range(0, count).Select(_ => RollOnce(die)).ToArray();
}
