namespace Galvaza.Shared.Dice.Games.Farkle;

/// <summary>
/// Represents the result of a single Farkle roll.
/// </summary>
/// <param name="RolledDice">The dice rolled in this roll.</param>
/// <param name="ScoringDice">The dice that contributed to points in this roll.</param>
/// <param name="RollScore">The points scored in this roll.</param>
/// <param name="TurnAccumulatedScore">The total accumulated score for this turn (before banking).</param>
/// <param name="DiceRemaining">The number of dice remaining to roll in the next roll.</param>
/// <param name="IsFarkle">Whether the roll was a bust (Farkle).</param>
/// <param name="IsHotDice">Whether the player scored with all dice (Hot Dice!), allowing a new roll of all 6 dice.</param>
/// <param name="IsBanked">Whether the player banked their score.</param>
/// <param name="Message">A human-readable message describing the roll result.</param>
public sealed record FarkleTurnResult(
    IReadOnlyList<int> RolledDice,
    IReadOnlyList<int> ScoringDice,
    int RollScore,
    int TurnAccumulatedScore,
    int DiceRemaining,
    bool IsFarkle,
    bool IsHotDice,
    bool IsBanked,
    string Message);
