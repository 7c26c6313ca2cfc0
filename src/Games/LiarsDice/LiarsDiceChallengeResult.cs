namespace Galvaza.Shared.Dice.Games.LiarsDice;

/// <summary>
/// Represents the resolution of a challenge on the current bid.
/// </summary>
/// <param name="Bid">The bid being challenged.</param>
/// <param name="ChallengerName">The name of the player who challenged.</param>
/// <param name="BidderName">The name of the player who placed the challenged bid.</param>
/// <param name="ActualCount">The total number of dice matching the bid criteria across all players.</param>
/// <param name="WasLiar">Whether the bid was false (actual count &lt; bid quantity).</param>
/// <param name="LoserName">The name of the player who lost the round.</param>
/// <param name="Message">A human-readable summary of the result.</param>
public sealed record LiarsDiceChallengeResult(
    LiarsDiceBid Bid,
    string ChallengerName,
    string BidderName,
    int ActualCount,
    bool WasLiar,
    string LoserName,
    string Message);
