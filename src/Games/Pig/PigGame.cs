using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.Pig;

/// <summary>
/// Represents an active game of Pig.
/// </summary>
public sealed class PigGame
{
    private readonly IDiceRoller _roller;

    /// <summary>
    /// The target is not validated; a target of 0 or less makes the game over from the start.
    /// </summary>
    public PigGame(int targetScore = 100, IDiceRoller? roller = null)
    {
        TargetScore = targetScore;
        _roller = roller ?? new DiceRoller();
    }

    /// <summary>
    /// Gets the player's total accumulated score.
    /// </summary>
    public int TotalScore { get; private set; }

    /// <summary>
    /// Gets the player's score accumulated during the current turn (not yet held).
    /// </summary>
    public int CurrentTurnScore { get; private set; }

    /// <summary>
    /// Gets the target score to win the game (e.g. 100).
    /// </summary>
    public int TargetScore { get; }

    /// <summary>
    /// Gets a value indicating whether the game is over (player reached target score).
    /// </summary>
    public bool IsGameOver => TotalScore >= TargetScore;

    /// <summary>
    /// Rolls the die once. If 1 is rolled, resets turn score to 0 and ends turn.
    /// </summary>
    public PigTurn Roll()
    {
        if (IsGameOver)
        {
            throw new InvalidOperationException("Game is over.");
        }

        int value = _roller.RollOnce(DiceType.D6);

        // Only a 1 busts; TotalScore is untouched and the next roll starts a fresh turn total.
        if (value == 1)
        {
            // Bust! Lose all points accumulated this turn and end turn.
            CurrentTurnScore = 0;
            return new PigTurn(
                DieRoll: 1,
                TurnTotal: 0,
                TotalScore: TotalScore,
                IsBust: true,
                IsHeld: false,
                IsWinner: false,
                Message: "Rolled a 1! BUST! Lost all points for this turn.");
        }
        else
        {
            CurrentTurnScore += value;
            // Reaching the target here is only potential; TotalScore changes only in Hold, so
            // IsGameOver stays false until then.
            int potential = TotalScore + CurrentTurnScore;
            bool isWinner = potential >= TargetScore;

            return new PigTurn(
                DieRoll: value,
                TurnTotal: CurrentTurnScore,
                TotalScore: TotalScore,
                IsBust: false,
                IsHeld: false,
                IsWinner: isWinner,
                Message: $"Rolled {value}. Turn subtotal: {CurrentTurnScore} (Potential Total: {potential})");
        }
    }

    /// <summary>
    /// Holds points for the turn, adding them to the player's total score.
    /// </summary>
    public PigTurn Hold()
    {
        // A hold with nothing accumulated throws, which also covers holding straight after a bust.
        if (CurrentTurnScore == 0)
        {
            throw new InvalidOperationException("No turn score to hold.");
        }

        // The amount is saved before the reset so the message can report it, for example total 90
        // plus 12 held gives 102 and wins against 100.
        TotalScore += CurrentTurnScore;
        int heldAmount = CurrentTurnScore;
        CurrentTurnScore = 0;

        bool isWinner = TotalScore >= TargetScore;

        return new PigTurn(
            DieRoll: 0,
            TurnTotal: 0,
            TotalScore: TotalScore,
            IsBust: false,
            IsHeld: true,
            IsWinner: isWinner,
            Message: $"Held {heldAmount} points! Total score is now {TotalScore}{(isWinner ? " - WINNER!" : "")}");
    }
}
