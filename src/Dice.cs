/*
 * Extension shortcuts that route every roll through one shared DiceRoller, plus an endless
 * six-sided stream that callers must bound themselves.
 */
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

public static class Dice
{
    private static readonly IDiceRoller Roller = new DiceRoller();

    public static IEnumerable<int> Roll()
    {
        while (true)
        {
            yield return Roller.RollOnce(DiceType.D6);
        }
    }

    public static IEnumerable<int> Roll(this DiceType die) => Roller.Roll(die);

    public static int RollOnce(this DiceType die) => Roller.RollOnce(die);

    public static IReadOnlyList<int> RollMany(this DiceType die, int count)
        => Roller.RollMany(count, die);

    /// <summary>
    /// Seven rolls with x = 3 give three sums, of 3, 3 and 1 rolls, since Chunk keeps the short
    /// last group.
    /// </summary>
    public static IEnumerable<int> RollCount(this IEnumerable<int> rolls, int x = 3)
        => rolls.Chunk(x).Select(group => group.Sum());
}
