namespace Galvaza.Shared.Dice.Rpg;

/// <summary>
/// Represents the complete result of an RPG dice expression roll, tracking rolled,
/// kept, and discarded dice, total, successes, and special critical outcomes.
/// </summary>
/// <param name="Notation">The original parsed notation (e.g. "4d6kh3+2").</param>
/// <param name="Total">The final evaluated total result.</param>
/// <param name="AllRolls">All individual dice values rolled across all terms.</param>
/// <param name="KeptRolls">Dice values retained after Keep/Drop operations.</param>
/// <param name="DroppedRolls">Dice values discarded during Keep/Drop operations.</param>
/// <param name="Modifier">Consolidate constant bonus/penalty applied.</param>
/// <param name="Successes">Count of successful die checks (used in World of Darkness dice pools).</param>
/// <param name="IsCriticalSuccess">True if a natural 20 was rolled on a D20 check.</param>
/// <param name="IsCriticalFailure">True if a natural 1 was rolled on a D20 check.</param>
/// <param name="Description">Human-readable breakdown description (e.g. "Rolled 4d6kh3: [5, 4, 2] (dropped: 1) = 11").</param>
public sealed record RpgRollResult(
    string Notation,
    int Total,
    IReadOnlyList<int> AllRolls,
    IReadOnlyList<int> KeptRolls,
    IReadOnlyList<int> DroppedRolls,
    int Modifier = 0,
    int Successes = 0,
    bool IsCriticalSuccess = false,
    bool IsCriticalFailure = false,
    string Description = ""
)
{
    /// <inheritdoc/>
    public override string ToString() => string.IsNullOrWhiteSpace(Description) ? $"{Notation}: {Total}" : Description;
}
