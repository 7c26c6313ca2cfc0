using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.Farkle;

/// <summary>
/// Game state for Farkle, a classic multi-roll dice game where players accumulate points
/// from scoring combinations and must decide when to bank or continue risking their score.
/// </summary>
public sealed class FarkleGame
{
    private readonly IDiceRoller _roller;

    /// <summary>
    /// Initializes a new instance of the <see cref="FarkleGame"/> class.
    /// </summary>
    /// <param name="targetScore">The points needed to win (default 10,000).</param>
    /// <param name="roller">The dice roller to use.</param>
    public FarkleGame(int targetScore = 10000, IDiceRoller? roller = null)
    {
        TargetScore = targetScore;
        _roller = roller ?? new DiceRoller();
    }

    /// <summary>
    /// Gets the total banked score for the current player.
    /// </summary>
    public int TotalBankedScore { get; private set; }

    /// <summary>
    /// Gets the accumulated score for the current turn (not yet banked).
    /// </summary>
    public int TurnAccumulatedScore { get; private set; }

    /// <summary>
    /// Gets the target score required to win the game.
    /// </summary>
    public int TargetScore { get; }

    /// <summary>
    /// Gets a value indicating whether the game is over (the player has reached the target score).
    /// </summary>
    public bool IsGameOver => TotalBankedScore >= TargetScore;

    /// <summary>
    /// Gets the number of dice that will be rolled in the next roll.
    /// </summary>
    public int DiceToRoll { get; private set; } = 6;

    /// <summary>
    /// Rolls the dice for the current turn.
    /// </summary>
    /// <returns>The result of the roll.</returns>
    /// <exception cref="InvalidOperationException">Thrown when the game is over and a new game should be started.</exception>
    public FarkleTurnResult Roll()
    {
        if (IsGameOver)
        {
            throw new InvalidOperationException("Game is over.");
        }

        // Scoring always uses the best combination of all dice rolled. The player never picks
        // which dice to keep.
        var rolledDice = _roller.RollMany(DiceToRoll, DiceType.D6);
        var (score, scoringDice) = FarkleScoring.CalculateBestScore(rolledDice);

        // A zero score means a Farkle. The unbanked turn subtotal is lost, and TotalBankedScore is
        // left unchanged.
        if (score == 0)
        {
            // Farkle! The player busts and loses point subtotal for this turn.
            int lostPoints = TurnAccumulatedScore;
            TurnAccumulatedScore = 0;
            // The reported dice remaining is 6 to match this reset.
            DiceToRoll = 6; // Reset dice count for next player's turn.

            return new FarkleTurnResult(
                rolledDice,
                Array.Empty<int>(),
                0,
                0,
                6,
                true,
                false,
                false,
                $"FARKLE! Rolled [{string.Join(", ", rolledDice)}] with no scoring dice. Lost {lostPoints} points!");
        }

        // Roll was successful. Accumulate points.
        TurnAccumulatedScore += score;

        // For example, rolling 6 dice where two are scoring (1,5) leaves 4 dice to roll next.
        int remainingDice = DiceToRoll - scoringDice.Count;
        // If every rolled die scored, the count reaches 0. Dice are then reset to 6 instead of
        // ending the turn.
        bool isHotDice = remainingDice == 0;

        if (isHotDice)
        {
            // Hot Dice! All dice counted for points. Player gets to roll all 6 dice again.
            DiceToRoll = 6;
        }
        else
        {
            // Roll continues with the remaining non-scoring dice.
            DiceToRoll = remainingDice;
        }

        string message = isHotDice
            ? $"HOT DICE! Rolled [{string.Join(", ", rolledDice)}], scored {score}. All dice used! Free roll with 6 dice! Turn subtotal: {TurnAccumulatedScore}"
            : $"Rolled [{string.Join(", ", rolledDice)}], scored {score} from [{string.Join(", ", scoringDice)}]. {remainingDice} dice remaining. Turn subtotal: {TurnAccumulatedScore}";

        return new FarkleTurnResult(
            rolledDice,
            scoringDice.AsReadOnly(),
            score,
            TurnAccumulatedScore,
            DiceToRoll,
            false,
            isHotDice,
            false,
            message);
    }

    /// <summary>
    /// Banks the accumulated score for the current turn, adding it to the player's total banked score.
    /// </summary>
    /// <returns>The result of banking.</returns>
    /// <exception cref="InvalidOperationException">Thrown when no points are accumulated in the current turn.</exception>
    public FarkleTurnResult BankPoints()
    {
        // Banking is refused when there is nothing to bank, including right after a Farkle, so a
        // zero-point bank can never count as a turn.
        if (TurnAccumulatedScore == 0)
        {
            throw new InvalidOperationException("No turn score to bank.");
        }

        int pointsBanked = TurnAccumulatedScore;
        // Banking can push the total past TargetScore. After that IsGameOver is true and Roll
        // throws.
        TotalBankedScore += pointsBanked;
        TurnAccumulatedScore = 0;
        DiceToRoll = 6; // Reset dice for next player's turn.

        string message = $"Banked {pointsBanked} points! Total score: {TotalBankedScore}{(IsGameOver ? " - WINNER!" : "")}";

        return new FarkleTurnResult(
            Array.Empty<int>(),
            Array.Empty<int>(),
            0,
            0,
            6,
            false,
            false,
            true,
            message);
    }
}
