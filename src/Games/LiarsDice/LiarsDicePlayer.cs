using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.LiarsDice;

/// <summary>
/// Represents a player in Liar's Dice.
/// </summary>
public sealed class LiarsDicePlayer
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LiarsDicePlayer"/> class.
    /// </summary>
    /// <param name="name">The player's name.</param>
    /// <param name="diceCount">The initial number of dice.</param>
    public LiarsDicePlayer(string name, int diceCount = 5)
    {
        Name = name;
        DiceCount = diceCount;
    }

    /// <summary>
    /// Gets the player's name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets or sets the number of dice the player currently has.
    /// </summary>
    public int DiceCount { get; set; } = 5;

    /// <summary>
    /// Gets the list of face values for the dice the player currently holds.
    /// </summary>
    public List<int> CurrentDice { get; } = new();

    /// <summary>
    /// Rolls the player's dice using the specified roller and stores the results in <see cref="CurrentDice"/>.
    /// </summary>
    /// <param name="roller">The dice roller to use.</param>
    public void RollDice(IDiceRoller roller)
    {
        // The list is cleared first so it always holds exactly DiceCount values. A player with 0
        // dice ends with an empty list.
        CurrentDice.Clear();
        for (int i = 0; i < DiceCount; i++)
        {
            // Each die is rolled separately, so the order of rolls matches the order of values in
            // the list.
            CurrentDice.Add(roller.RollOnce(DiceType.D6));
        }
    }
}
