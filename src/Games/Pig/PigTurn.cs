namespace Galvaza.Shared.Dice.Games.Pig;

/// <summary>
/// Record representing the outcome of a single Pig roll or hold action.
/// </summary>
public sealed record PigTurn(
    int DieRoll,
    int TurnTotal,
    int TotalScore,
    bool IsBust,
    bool IsHeld,
    bool IsWinner,
    string Message);
