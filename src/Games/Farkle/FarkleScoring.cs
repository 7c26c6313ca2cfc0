namespace Galvaza.Shared.Dice.Games.Farkle;

/// <summary>
/// Scoring logic for the Farkle dice game.
/// </summary>
public static class FarkleScoring
{
    /// <summary>
    /// Calculates the best score for a roll of 6 dice and returns which dice scored.
    /// Prioritizes special combinations (Straight, Three Pairs, Two Triples) over individual counting.
    /// </summary>
    /// <param name="dice">The rolled dice.</param>
    /// <returns>A tuple containing the total score and the list of dice that scored.</returns>
    public static (int Score, List<int> ScoringDice) CalculateBestScore(IEnumerable<int> dice)
    {
        // Sorting is needed for the straight check. It also means ScoringDice for special
        // combinations comes back in ascending order.
        var diceList = dice.OrderBy(x => x).ToList();
        if (diceList.Count == 0)
        {
            return (0, new List<int>());
        }

        // The map goes from face to count. Grouping runs after sorting, so faces are visited in
        // ascending order below.
        var counts = diceList.GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());

        // Special combinations for 6 dice:

        // Straight: 1, 2, 3, 4, 5, 6
        if (diceList.Count == 6 && diceList.SequenceEqual(new[] { 1, 2, 3, 4, 5, 6 }))
        {
            return (1500, diceList);
        }

        // Three Pairs: pairs of any three distinct numbers (e.g. 2,2,4,4,6,6)
        if (diceList.Count == 6 && counts.Count == 3)
        {
            if (counts.Values.All(c => c == 2))
            {
                return (1500, diceList);
            }
        }

        // Two Triples: three of one kind and three of another (e.g. 3,3,3,5,5,5)
        if (diceList.Count == 6 && counts.Count == 2)
        {
            if (counts.Values.All(c => c == 3))
            {
                return (2500, diceList);
            }
        }

        int total = 0;
        var scoringDice = new List<int>();

        foreach (var (face, count) in counts)
        {
            int remaining = count;

            // N-of-a-kind triples and greater
            if (remaining >= 6)
            {
                total += 3000;
                scoringDice.AddRange(Enumerable.Repeat(face, 6));
                remaining -= 6;
            }
            else if (remaining >= 5)
            {
                total += 2000;
                scoringDice.AddRange(Enumerable.Repeat(face, 5));
                remaining -= 5;
            }
            else if (remaining >= 4)
            {
                total += 1000;
                scoringDice.AddRange(Enumerable.Repeat(face, 4));
                remaining -= 4;
            }
            else if (remaining >= 3)
            {
                // Three ones are worth 1000, and any other triple is worth its face times 100. For
                // example, 4,4,4 gives 400.
                total += face == 1 ? 1000 : face * 100;
                scoringDice.AddRange(Enumerable.Repeat(face, 3));
                remaining -= 3;
            }

            // Any singletons or leftover dice
            if (remaining > 0)
            {
                // Only ones (100 each) and fives (50 each) score alone. Leftover 2s, 3s, 4s and 6s
                // are left out of scoringDice, so they stay in play for the next roll.
                if (face == 1)
                {
                    total += remaining * 100;
                    scoringDice.AddRange(Enumerable.Repeat(face, remaining));
                }
                else if (face == 5)
                {
                    total += remaining * 50;
                    scoringDice.AddRange(Enumerable.Repeat(face, remaining));
                }
            }
        }

        return (total, scoringDice);
    }
}
