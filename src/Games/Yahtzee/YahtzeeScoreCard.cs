namespace Galvaza.Shared.Dice.Games.Yahtzee;

/// <summary>
/// Represents a player's Yahtzee score card, keeping track of claimed categories and total scoring.
/// </summary>
public sealed class YahtzeeScoreCard
{
    /// <summary>
    /// Each category is scored at most once; the count of keys is what IsComplete compares against
    /// the number of enum values.
    /// </summary>
    private readonly Dictionary<YahtzeeCategory, int> _scores = new();

    /// <summary>
    /// Gets a read-only view of claimed categories and their recorded scores.
    /// </summary>
    public IReadOnlyDictionary<YahtzeeCategory, int> Scores => _scores.AsReadOnly();

    /// <summary>
    /// Gets whether the scorecard has all 13 categories completed.
    /// </summary>
    public bool IsComplete => _scores.Count == Enum.GetValues<YahtzeeCategory>().Length;

    /// <summary>
    /// Gets the subtotal score in the upper section (Ones through Sixes).
    /// </summary>
    public int UpperSectionSubtotal => _scores
        .Where(kvp => kvp.Key <= YahtzeeCategory.Sixes)
        .Sum(kvp => kvp.Value);

    /// <summary>
    /// Gets the upper section bonus (+35 points if subtotal is 63 or higher).
    /// </summary>
    public int UpperSectionBonus => UpperSectionSubtotal >= 63 ? 35 : 0;

    /// <summary>
    /// Gets the total score for the upper section (subtotal + potential bonus).
    /// </summary>
    public int UpperSectionTotal => UpperSectionSubtotal + UpperSectionBonus;

    /// <summary>
    /// Gets the subtotal score in the lower section (Three of a Kind through Chance).
    /// </summary>
    public int LowerSectionTotal => _scores
        .Where(kvp => kvp.Key > YahtzeeCategory.Sixes)
        .Sum(kvp => kvp.Value);

    /// <summary>
    /// Gets the total score for the scorecard (Upper + Lower sections).
    /// </summary>
    public int TotalScore => UpperSectionTotal + LowerSectionTotal;

    /// <summary>
    /// Determines whether a specific category has already been claimed.
    /// </summary>
    /// <param name="category">The category to examine.</param>
    public bool IsCategoryFilled(YahtzeeCategory category) => _scores.ContainsKey(category);

    /// <summary>
    /// Gets the scoring value if the provided five dice are placed in the specified category.
    /// </summary>
    /// <param name="category">The category to score into.</param>
    /// <param name="dice">The five current dice values.</param>
    public int CalculatePotentialScore(YahtzeeCategory category, IEnumerable<int> dice)
    {
        // The input is materialized once so it is enumerated a single time and the count check and
        // every category read the same values.
        var d = dice.ToList();
        // Only the count is checked; face values are not validated, so a 0 or 7 passes and simply
        // fails to match most categories.
        if (d.Count != 5)
        {
            throw new ArgumentException("Must evaluate exactly 5 dice for Yahtzee scoring.", nameof(dice));
        }

        // Calculate counts for each die face
        var counts = d.GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());

        // Upper categories rely on enum order, with Ones through Sixes ordered at or below Sixes,
        // which the section totals also filter on.
        return category switch
        {
            YahtzeeCategory.Ones => d.Where(x => x == 1).Sum(),
            YahtzeeCategory.Twos => d.Where(x => x == 2).Sum(),
            YahtzeeCategory.Threes => d.Where(x => x == 3).Sum(),
            YahtzeeCategory.Fours => d.Where(x => x == 4).Sum(),
            YahtzeeCategory.Fives => d.Where(x => x == 5).Sum(),
            YahtzeeCategory.Sixes => d.Where(x => x == 6).Sum(),

            YahtzeeCategory.ThreeOfAKind => counts.Values.Any(c => c >= 3) ? d.Sum() : 0,
            YahtzeeCategory.FourOfAKind => counts.Values.Any(c => c >= 4) ? d.Sum() : 0,
            YahtzeeCategory.FullHouse => (counts.Values.Contains(3) && counts.Values.Contains(2)) || counts.Values.Contains(5) ? 25 : 0,
            YahtzeeCategory.SmallStraight => HasStraight(d, 4) ? 30 : 0,
            YahtzeeCategory.LargeStraight => HasStraight(d, 5) ? 40 : 0,
            YahtzeeCategory.Yahtzee => counts.Values.Any(c => c == 5) ? 50 : 0,
            YahtzeeCategory.Chance => d.Sum(),
            _ => 0
        };
    }

    /// <summary>
    /// Attempts to record a score inside a specific distribution category.
    /// </summary>
    public bool ScoreCategory(YahtzeeCategory category, IEnumerable<int> dice)
    {
        // Returning false rather than throwing lets callers probe a filled category without it
        // being overwritten.
        if (IsCategoryFilled(category))
        {
            return false;
        }

        // A wrong dice count throws here before anything is stored, so the card is left unchanged.
        var score = CalculatePotentialScore(category, dice);
        _scores[category] = score;
        return true;
    }

    private static bool HasStraight(List<int> dice, int length)
    {
        // Duplicates are removed first so a pair does not break a run, for example 1,2,2,3,4
        // becomes 1,2,3,4 and counts as four in a row.
        var distinctSorted = dice.Distinct().OrderBy(x => x).ToList();
        int consecutiveCount = 1;
        int maxConsecutive = 1;

        for (int i = 1; i < distinctSorted.Count; i++)
        {
            if (distinctSorted[i] == distinctSorted[i - 1] + 1)
            {
                consecutiveCount++;
                maxConsecutive = Math.Max(maxConsecutive, consecutiveCount);
            }
            else
            {
                consecutiveCount = 1;
            }
        }

        // Small straight asks for 4 and large for 5, so a large straight also scores as a small
        // one.
        return maxConsecutive >= length;
    }
}
