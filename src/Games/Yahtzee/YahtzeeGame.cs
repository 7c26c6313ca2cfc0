using Galvaza.Shared.Dice;
using System.Collections.Generic;

namespace Galvaza.Shared.Dice.Games.Yahtzee;

/// <summary>
/// Orchestrates a game of Yahtzee, managing turns and scorecard.
/// </summary>
public sealed class YahtzeeGame
{
    private readonly IDiceRoller _roller;

    /// <summary>
    /// Initializes a new instance of the <see cref="YahtzeeGame"/> class.
    /// </summary>
    /// <param name="roller">The dice roller to use.</param>
    public YahtzeeGame(IDiceRoller? roller = null)
    {
        _roller = roller ?? new DiceRoller();
        // A new game starts with a fresh turn, so the first call to Roll needs no setup.
        CurrentTurn = new YahtzeeTurn(_roller);
    }

    /// <summary>
    /// Gets the current player's scorecard.
    /// </summary>
    public YahtzeeScoreCard ScoreCard { get; } = new();

    /// <summary>
    /// Gets the current turn.
    /// </summary>
    public YahtzeeTurn CurrentTurn { get; private set; }

    /// <summary>
    /// True if the game is over.
    /// </summary>
    public bool IsGameOver => ScoreCard.IsComplete;

    /// <summary>
    /// Rolls the current turn's dice.
    /// </summary>
    /// <returns>The rolled dice.</returns>
    public IReadOnlyList<int> Roll()
    {
        // Only rolling is blocked once the game is over. Hold and Unhold are passed to the turn
        // without that check.
        if (IsGameOver)
        {
            throw new InvalidOperationException("Game is over.");
        }

        return CurrentTurn.Roll();
    }

    /// <summary>
    /// Holds dice at the specified zero-based indices.
    /// </summary>
    /// <param name="indices">The zero-based indices to hold.</param>
    public void Hold(params int[] indices)
    {
        CurrentTurn.Hold(indices);
    }

    /// <summary>
    /// Unholds dice at the specified zero-based indices.
    /// </summary>
    /// <param name="indices">The zero-based indices to unhold.</param>
    public void Unhold(params int[] indices)
    {
        CurrentTurn.Unhold(indices);
    }

    /// <summary>
    /// Scores a dice category on the current scorecard.
    /// Throws an exception if the player has not rolled yet.
    /// </summary>
    /// <param name="category">The category to score.</param>
    /// <returns>True if the category was successfully scored.</returns>
    public bool ScoreCategory(YahtzeeCategory category)
    {
        // A turn that still has all 3 rolls has not been rolled yet, so there are no dice to
        // score.
        if (CurrentTurn.RollsRemaining == 3)
        {
            throw new InvalidOperationException("Must roll at least once before scoring.");
        }

        // A false result (for example when the scorecard does not accept the category) keeps the
        // current turn and its dice, so the player can pick another category.
        bool success = ScoreCard.ScoreCategory(category, CurrentTurn.Dice);

        // No new turn is made after the last category, so CurrentTurn keeps the final dice once
        // the game is over.
        if (success && !IsGameOver)
        {
            CurrentTurn = new YahtzeeTurn(_roller);
        }

        return success;
    }
}
