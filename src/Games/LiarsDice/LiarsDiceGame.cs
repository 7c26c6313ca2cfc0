using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.LiarsDice;

/// <summary>
/// Game state for Liar's Dice, a classic bluffing and guessing game.
/// </summary>
public sealed class LiarsDiceGame
{
    private readonly List<LiarsDicePlayer> _players = new();
    private readonly IDiceRoller _roller;

    /// <summary>
    /// Initializes a new instance of the <see cref="LiarsDiceGame"/> class.
    /// </summary>
    /// <param name="playerNames">The names of the players.</param>
    /// <param name="onesAreWild">Whether dice showing 1 count as matching any face value (wild).</param>
    /// <param name="roller">The dice roller to use.</param>
    public LiarsDiceGame(IEnumerable<string> playerNames, bool onesAreWild = true, IDiceRoller? roller = null)
    {
        // Any IDiceRoller can be injected so tests can supply fixed rolls. Without one, a default
        // DiceRoller is used.
        _roller = roller ?? new DiceRoller();
        OnesAreWild = onesAreWild;
        foreach (var name in playerNames)
        {
            _players.Add(new LiarsDicePlayer(name, 5));
        }

        // The count is checked after the names are added, so an empty or single-name sequence is
        // rejected only after enumeration. Every player starts with 5 dice.
        if (_players.Count < 2)
        {
            throw new ArgumentException("Liar's Dice requires at least 2 players.", nameof(playerNames));
        }

        // Dice are rolled here, so a new game can take bids at once with CurrentPlayerIndex at 0.
        StartNewRound();
    }

    /// <summary>
    /// Gets a read-only list of players.
    /// </summary>
    public IReadOnlyList<LiarsDicePlayer> Players => _players.AsReadOnly();

    /// <summary>
    /// Gets the current high bid on the table, or null if no bid has been placed.
    /// </summary>
    public LiarsDiceBid? CurrentBid { get; private set; }

    /// <summary>
    /// Gets the index of the player whose turn it is.
    /// </summary>
    public int CurrentPlayerIndex { get; private set; }

    /// <summary>
    /// Gets a value indicating whether dice showing 1 count as matching any face value.
    /// </summary>
    public bool OnesAreWild { get; }

    /// <summary>
    /// Gets a value indicating whether the game is over (only one player has dice left).
    /// </summary>
    public bool IsGameOver => _players.Count(p => p.DiceCount > 0) <= 1;

    /// <summary>
    /// Gets the winner of the game, or null if the game is not over.
    /// </summary>
    public LiarsDicePlayer? Winner => IsGameOver ? _players.FirstOrDefault(p => p.DiceCount > 0) : null;

    /// <summary>
    /// Starts a new round: all active players roll their dice, and the bid is reset.
    /// </summary>
    public void StartNewRound()
    {
        // Every player rolls, so eliminated players with no dice end with an empty list and hold
        // no stale dice.
        foreach (var player in _players)
        {
            player.RollDice(_roller);
        }

        CurrentBid = null;
    }

    /// <summary>
    /// Places a bid for the current player.
    /// </summary>
    /// <param name="bid">The bid to place.</param>
    /// <exception cref="ArgumentException">Thrown when the bid is invalid (e.g., face value out of range).</exception>
    /// <exception cref="InvalidOperationException">Thrown when the bid does not exceed the current high bid.</exception>
    public void PlaceBid(LiarsDiceBid bid)
    {
        // Faces must be 1 to 6 and the quantity must be positive. This check runs before the
        // comparison with the current bid.
        if (bid.Quantity <= 0 || bid.FaceValue < 1 || bid.FaceValue > 6)
        {
            throw new ArgumentException("Invalid bid quantity or face value.", nameof(bid));
        }

        if (CurrentBid != null)
        {
            // A bid is higher if it has more dice, or the same number of dice on a higher face.
            // For example, after a bid of 3 fours, both 3 fives and 4 twos are accepted, but 3
            // threes is rejected.
            bool isHigher = bid.Quantity > CurrentBid.Quantity
                || (bid.Quantity == CurrentBid.Quantity && bid.FaceValue > CurrentBid.FaceValue);

            if (!isHigher)
            {
                throw new InvalidOperationException($"Bid must be higher than current bid of {CurrentBid}.");
            }
        }

        CurrentBid = bid;
        // The turn passes only after the bid is stored. ChallengeCurrentBid relies on this to find
        // the bidder one seat back.
        AdvanceTurn();
    }

    /// <summary>
    /// Challenges the current bid. The game resolves the challenge, reveals all dice,
    /// the loser loses one die, and a new round begins automatically.
    /// </summary>
    /// <returns>The result of the challenge.</returns>
    /// <exception cref="InvalidOperationException">Thrown when there is no current bid to challenge.</exception>
    public LiarsDiceChallengeResult ChallengeCurrentBid()
    {
        if (CurrentBid == null)
        {
            throw new InvalidOperationException("No current bid to challenge.");
        }

        var challenger = _players[CurrentPlayerIndex];

        // The bidder is the player who made the current bid.
        // Since PlaceBid already advanced the turn, the bidder is the previous non-eliminated player.
        int bidderIndex = (CurrentPlayerIndex - 1 + _players.Count) % _players.Count;
        // This loop ends because the game is not over while a bid exists, so at least one other
        // player still has dice.
        while (_players[bidderIndex].DiceCount == 0)
        {
            bidderIndex = (bidderIndex - 1 + _players.Count) % _players.Count;
        }

        var bidder = _players[bidderIndex];

        // Count all dice matching the bid across all active players.
        int totalMatchingDice = 0;
        foreach (var player in _players.Where(p => p.DiceCount > 0))
        {
            // With wild ones, each 1 also counts toward any other face. A bid on ones counts only
            // real ones, so they are not counted twice. For example, dice 1,4,4 match a bid on
            // fours 3 times.
            totalMatchingDice += player.CurrentDice.Count(d => d == CurrentBid.FaceValue
                || (OnesAreWild && CurrentBid.FaceValue != 1 && d == 1));
        }

        // The bid stands if the count is equal to or greater than the quantity. The challenger
        // loses only when the bid was met.
        bool wasLiar = totalMatchingDice < CurrentBid.Quantity;
        var loser = wasLiar ? bidder : challenger;

        // The die is removed before the result and IsGameOver are read, so both see the new count.
        loser.DiceCount--;

        string message = wasLiar
            ? $"{challenger.Name} challenged! Bid was {CurrentBid}, actual count was {totalMatchingDice}. {bidder.Name} lied and loses 1 die!"
            : $"{challenger.Name} challenged! Bid was {CurrentBid}, actual count was {totalMatchingDice}. Challenge failed and {challenger.Name} loses 1 die!";

        var result = new LiarsDiceChallengeResult(
            CurrentBid,
            challenger.Name,
            bidder.Name,
            totalMatchingDice,
            wasLiar,
            loser.Name,
            message);

        // The turn stays with the challenger unless they have just lost their last die. In that
        // case it moves on to the next player who still has dice.
        if (!IsGameOver)
        {
            if (_players[CurrentPlayerIndex].DiceCount == 0)
            {
                AdvanceTurn();
            }

            // The new round rolls only the remaining dice. It also clears CurrentBid, so the first
            // bid of the round has no lower limit.
            StartNewRound();
        }

        return result;
    }

    private void AdvanceTurn()
    {
        // This always moves at least one seat and skips players with no dice. It would loop
        // forever if no player had dice, so it is only called while the game is not over.
        do
        {
            CurrentPlayerIndex = (CurrentPlayerIndex + 1) % _players.Count;
        }
        while (_players[CurrentPlayerIndex].DiceCount == 0);
    }
}
