using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.ShipCaptainCrew;

/// <summary>
/// Represents a single player's turn in Ship Captain Crew.
/// </summary>
public sealed class ShipCaptainCrewTurn
{
    private readonly IDiceRoller _roller;
    private readonly int[] _dice = new int[5];

    /// <summary>
    /// Gets the name of the player taking this turn.
    /// </summary>
    public string PlayerName { get; }

    /// <summary>
    /// Gets the number of rolls remaining in this turn. Default is 3.
    /// </summary>
    public int RollsRemaining { get; private set; } = 3;

    /// <summary>
    /// Gets a read-only view of the current visible dice (Ship = 6, Captain = 5, Crew = 4).
    /// </summary>
    public IReadOnlyList<int> Dice => Array.AsReadOnly(_dice);

    /// <summary>
    /// Gets a value indicating whether the player has successfully rolled a Ship requirement (6).
    /// </summary>
    public bool HasShip { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the player has successfully rolled a Captain requirement (5 after a Ship).
    /// </summary>
    public bool HasCaptain { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the player has successfully rolled a Crew requirement (4 after a Ship and Captain).
    /// </summary>
    public bool HasCrew { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the player has qualified their ship.
    /// </summary>
    public bool HasQualified => HasShip && HasCaptain && HasCrew;

    /// <summary>
    /// Gets the dice values reserved as the player's remaining cargo (up to 2 dice).
    /// </summary>
    public IReadOnlyList<int> CargoDice { get; private set; } = Array.Empty<int>();

    /// <summary>
    /// Gets the player's final cargo score (sum of cargo dice).
    /// </summary>
    public int CargoScore => HasQualified ? CargoDice.Sum() : 0;

    public ShipCaptainCrewTurn(string playerName, IDiceRoller? roller = null)
    {
        PlayerName = playerName;
        _roller = roller ?? new DiceRoller();
    }

    /// <summary>
    /// Rolls the remaining dice. Decrements RollsRemaining and tracks requirement progression.
    /// </summary>
    public void Roll()
    {
        if (RollsRemaining <= 0)
        {
            throw new InvalidOperationException("No rolls remaining in this turn.");
        }

        if (!HasQualified)
        {
            // To qualify, we roll for missing components:
            // - Ship (6) requirements
            // - Captain (5) requirements
            // - Crew (4) requirements
            int diceToRoll = 5;
            // Each requirement found earlier is set aside, so five, four, three or two dice are
            // rolled.
            if (HasShip) diceToRoll--;
            if (HasCaptain) diceToRoll--;
            if (HasCrew) diceToRoll--;

            var rollResults = new List<int>(_roller.RollMany(diceToRoll, DiceType.D6));

            // Parse out requirements
            if (!HasShip && rollResults.Contains(6))
            {
                HasShip = true;
                rollResults.Remove(6);
            }

            // Checked after the Ship step so a 6 and a 5 in one roll both count, for example
            // 6,5,4,2,3 qualifies at once with cargo 2 and 3.
            if (HasShip && !HasCaptain && rollResults.Contains(5))
            {
                HasCaptain = true;
                rollResults.Remove(5);
            }

            if (HasCaptain && !HasCrew && rollResults.Contains(4))
            {
                HasCrew = true;
                rollResults.Remove(4);
            }

            // Unqualified leftovers are stored as cargo, but CargoScore stays 0 until all three
            // are held.
            CargoDice = rollResults.AsReadOnly();
        }
        else
        {
            // Qualified ships roll exactly 2 dice as cargo
            CargoDice = _roller.RollMany(2, DiceType.D6);
        }

        // The table shows the Ship, Captain and Crew held so far, in that order, then this roll's
        // other dice.
        new[] { HasShip ? 6 : 0, HasCaptain ? 5 : 0, HasCrew ? 4 : 0 }.Where(d => d > 0).Concat(CargoDice).ToArray().CopyTo(_dice, 0);

        // A thrown roll leaves the count unchanged, since the decrement comes last.
        RollsRemaining--;
    }
}
