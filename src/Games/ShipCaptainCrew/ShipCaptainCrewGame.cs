using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.ShipCaptainCrew;

/// <summary>
/// Represents an active game of Ship Captain Crew, coordinating multiple turns for multiple players.
/// </summary>
public sealed class ShipCaptainCrewGame
{
    private readonly IDiceRoller _roller;
    private readonly List<ShipCaptainCrewTurn> _turns = new();

    public ShipCaptainCrewGame(IEnumerable<string> playerNames, IDiceRoller? roller = null)
    {
        _roller = roller ?? new DiceRoller();
        // Each player gets a turn sharing one roller, in the order the names were given.
        foreach (var name in playerNames)
        {
            _turns.Add(new ShipCaptainCrewTurn(name, _roller));
        }
        // The check runs after enumeration, so an empty sequence throws only once no turns were
        // created.
        if (_turns.Count == 0)
        {
            throw new ArgumentException("Game requires at least 1 player.", nameof(playerNames));
        }
    }

    /// <summary>
    /// Gets a read-only view of all turns/players.
    /// </summary>
    public IReadOnlyList<ShipCaptainCrewTurn> Turns => _turns.AsReadOnly();

    /// <summary>
    /// Gets the index of the player currently taking their turn.
    /// </summary>
    public int CurrentPlayerIndex { get; private set; }

    /// <summary>
    /// Determines whether all players have completed their turns and the game has concluded.
    /// </summary>
    public bool IsGameOver => CurrentPlayerIndex >= _turns.Count;

    /// <summary>
    /// Gets the turn instance corresponding to the current player.
    /// </summary>
    public ShipCaptainCrewTurn? CurrentTurn => IsGameOver ? null : _turns[CurrentPlayerIndex];

    /// <summary>
    /// Gets the player with the highest cargo score in the game.
    /// </summary>
    public ShipCaptainCrewTurn? Winner
    {
        get
        {
            if (!IsGameOver)
            {
                return null;
            }
            // Ties go to the earliest player in list order, because OrderByDescending is a stable
            // sort.
            return _turns.OrderByDescending(t => t.CargoScore).FirstOrDefault();
        }
    }

    /// <summary>
    /// Executes a roll for the current player's turn.
    /// </summary>
    public void RollCurrentTurn()
    {
        if (IsGameOver)
        {
            throw new InvalidOperationException("Game is over.");
        }
        CurrentTurn!.Roll();
    }

    /// <summary>
    /// Completes the current player's turn and transfers control to the next player.
    /// </summary>
    public void FinishCurrentTurn()
    {
        if (IsGameOver)
        {
            throw new InvalidOperationException("Game is over.");
        }
        // The index moves past the last player to end the game, and a turn can be finished without
        // any roll.
        CurrentPlayerIndex++;
    }
}
