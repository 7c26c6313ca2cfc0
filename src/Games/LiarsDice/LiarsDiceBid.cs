namespace Galvaza.Shared.Dice.Games.LiarsDice;

/// <summary>
/// Represents a bid in Liars Dice: claiming a specific number of dice showing a specific value among all players.
/// </summary>
/// <param name="Quantity">The quantity claimed (e.g. 2).</param>
/// <param name="FaceValue">The face value claimed (e.g. 4).</param>
public sealed record LiarsDiceBid(int Quantity, int FaceValue)
{
    /// <summary>
    /// The record does no checking, so any quantity or face value, including zero or negative, is
    /// formatted as given, for example 2 x 4s.
    /// </summary>
    public override string ToString() => $"{Quantity} x {FaceValue}s";
}
