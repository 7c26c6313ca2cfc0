namespace Galvaza.Shared.Dice.Games.Craps;

/// <summary>
/// Represents the result of a single Craps roll.
/// </summary>
/// <param name="Die1">The value of the first die.</param>
/// <param name="Die2">The value of the second die.</param>
/// <param name="Sum">The total sum of the two dice.</param>
/// <param name="Phase">The phase state before this roll was made.</param>
/// <param name="Point">The point value if established (0 if in ComeOut phase or just won).</param>
/// <param name="IsPassWin">Whether the Pass Line bet won on this roll.</param>
/// <param name="IsDontPassWin">Whether the Don't Pass bet won on this roll.</param>
/// <param name="IsSevenOut">Whether a 7 was rolled while in the Point phase (losing Pass Line, winning Don't Pass).</param>
/// <param name="IsPointHit">Whether the established point was rolled again (winning Pass Line, losing Don't Pass).</param>
/// <param name="Message">A human-readable message describing the game resolution of this roll.</param>
public sealed record CrapsRollResult(
    int Die1,
    int Die2,
    int Sum,
    CrapsPhase Phase,
    int Point,
    bool IsPassWin,
    bool IsDontPassWin,
    bool IsSevenOut,
    bool IsPointHit,
    string Message);
