/*
 * Evaluates dice expressions by cutting the notation into signed terms, matching each term against
 * one regex and rolling it through the injected `IDiceRoller`. Each term's dice pass through
 * exploding, keep/drop and optional success counting, and the results are merged into one
 * `RpgRollResult` with a readable description. Advantage, disadvantage and dice pools are separate
 * methods that roll directly without parsing. The only state is the roller and the static regex,
 * so calls need no particular order.
 */
using Galvaza.Shared.Dice.Types;
using System.Text;
using System.Text.RegularExpressions;

namespace Galvaza.Shared.Dice.Rpg;

/// <summary>
/// Robust parser and evaluator for standard RPG dice notations.
/// Supports: XdY, keep/drop highest/lowest, exploding, target success pools, Fate dice.
/// </summary>
public sealed class RpgDiceRoller : IRpgDiceRoller
{
    private readonly IDiceRoller _roller;
    /// <summary>
    /// A term is an optional sign followed by either a dice group or a bare constant, and the
    /// anchors force the whole term to match. The dice group is a count (which may be empty), `d`,
    /// the sides as digits or `f`, an optional `!`, an optional keep suffix (`kh`/`k` keep highest,
    /// `kl`/`l` keep lowest) and an optional target (`&gt;=`, `&gt;` or `s`). Because of
    /// IgnoreCase, `D6` and `dF` also match.
    /// </summary>
    private static readonly Regex TermRegex = new(
        @"^(?<sign>[+-])?\s*(?:(?<count>\d*)d(?<sides>\d+|f)(?<expl>!)?(?:(?<keepType>kh|kl|k|l)(?<keepCount>\d+))?(?:(?<targetOp>>=|>|s)(?<target>\d+))?|(?<const>\d+))$",
        RegexOptions.Compiled | RegexOptions.IgnoreCase);

    /// <summary>
    /// Initializes a new instance of the <see cref="RpgDiceRoller"/> class.
    /// </summary>
    /// <param name="roller">The basic dice roller to delegate to.</param>
    public RpgDiceRoller(IDiceRoller? roller = null)
    {
        _roller = roller ?? new DiceRoller();
    }

    /// <inheritdoc/>
    public RpgRollResult Roll(string notation)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(notation);

        // Spaces are stripped before splitting, but the unmodified notation is kept for the
        // description and the result's `Notation`.
        List<string> terms = SplitTerms(notation.Replace(" ", string.Empty));
        List<int> allRolls = [];
        List<int> keptRolls = [];
        List<int> droppedRolls = [];
        int grandTotal = 0;
        int consolidatedModifier = 0;
        int totalSuccesses = 0;
        bool hasTargetSuccess = false;
        bool isCritSuccess = false;
        bool isCritFailure = false;

        StringBuilder description = new();
        description.Append($"Rolled {notation}: ");

        for (int i = 0; i < terms.Count; i++)
        {
            string term = terms[i];
            var match = TermRegex.Match(term);
            if (!match.Success)
            {
                throw new ArgumentException($"Invalid dice notation term: '{term}' in '{notation}'");
            }

            // A missing sign group yields an empty value, so the term counts as positive.
            int sign = match.Groups["sign"].Value == "-" ? -1 : 1;

            if (match.Groups["const"].Success)
            {
                // Constants are added both to the running total and to the reported modifier;
                // digits too large for an int make `int.Parse` throw `OverflowException`.
                int constant = int.Parse(match.Groups["const"].Value) * sign;
                consolidatedModifier += constant;
                grandTotal += constant;
            }
            else
            {
                string countStr = match.Groups["count"].Value;
                // An empty count, as in `d20`, means one die; `0d6` rolls nothing and adds 0.
                int count = string.IsNullOrEmpty(countStr) ? 1 : int.Parse(countStr);

                string sidesStr = match.Groups["sides"].Value;
                bool isFate = sidesStr.Equals("f", StringComparison.OrdinalIgnoreCase);
                // Fate dice are given 3 sides, so the d20 critical check below never fires for
                // them.
                int sides = isFate ? 3 : int.Parse(sidesStr);

                bool exploding = match.Groups["expl"].Success;
                string keepType = match.Groups["keepType"].Value.ToLowerInvariant();
                string keepCountStr = match.Groups["keepCount"].Value;
                bool hasKeep = !string.IsNullOrEmpty(keepCountStr);
                // Without a keep suffix, keepCount equals count, so every rolled die is kept.
                int keepCount = hasKeep ? int.Parse(keepCountStr) : count;

                string targetOp = match.Groups["targetOp"].Value;
                bool hasTarget = !string.IsNullOrEmpty(match.Groups["target"].Value);
                int targetValue = hasTarget ? int.Parse(match.Groups["target"].Value) : 0;
                // A target on any single term switches the whole expression to success counting.
                if (hasTarget)
                {
                    hasTargetSuccess = true;
                }

                List<int> termRolls = [];
                for (int j = 0; j < count; j++)
                {
                    if (isFate)
                    {
                        int fateRoll = _roller.RollOnce(DiceType.D3) - 2; // Maps 1..3 to -1..1
                        termRolls.Add(fateRoll);
                    }
                    else
                    {
                        int roll = _roller.RollOnce((DiceType)sides);
                        termRolls.Add(roll);

                        // Each die that shows its maximum keeps adding rolls until one comes up
                        // lower, and every extra roll is treated as an ordinary die of the term.
                        // For example, `1d6!` rolling 6, 6, 3 gives termRolls [6, 6, 3] and a term
                        // total of 15.
                        if (exploding && roll == sides)
                        {
                            int extra = roll;
                            while (extra == sides)
                            {
                                extra = _roller.RollOnce((DiceType)sides);
                                termRolls.Add(extra);
                            }
                        }
                    }
                }

                allRolls.AddRange(termRolls);

                // Apply keep/drop
                List<int> keptInTerm;
                List<int> droppedInTerm;

                // Dropping happens only when fewer dice are kept than were rolled, counting
                // exploded extras. With `4d6kh3` and rolls 5, 2, 4, 1, the sorted order is 5, 4,
                // 2, 1, so 5, 4, 2 are kept and 1 is dropped, for a total of 11.
                if (hasKeep && keepCount < termRolls.Count)
                {
                    if (keepType == "kh" || keepType == "k")
                    {
                        List<int> sorted = termRolls.OrderByDescending(x => x).ToList();
                        keptInTerm = [.. sorted.Take(keepCount)];
                        droppedInTerm = [.. sorted.Skip(keepCount)];
                    }
                    else // kl, l
                    {
                        // Here the kept and dropped lists come out sorted rather than in the order
                        // the dice were rolled.
                        List<int> sorted = termRolls.OrderBy(x => x).ToList();
                        keptInTerm = [.. sorted.Take(keepCount)];
                        droppedInTerm = [.. sorted.Skip(keepCount)];
                    }
                }
                else
                {
                    keptInTerm = [.. termRolls];
                    droppedInTerm = [];
                }

                keptRolls.AddRange(keptInTerm);
                droppedRolls.AddRange(droppedInTerm);

                if (hasTarget)
                {
                    // Only kept dice are checked, and `s` is treated like `>=`. With `5d10>=8` and
                    // rolls 9, 3, 8, 10, 1, the term has 3 successes.
                    int successesInTerm = keptInTerm.Count(r =>
                    {
                        return targetOp switch
                        {
                            ">=" or "s" => r >= targetValue,
                            ">" => r > targetValue,
                            _ => r >= targetValue
                        };
                    });
                    totalSuccesses += successesInTerm;
                }

                // A negative sign subtracts the whole kept sum, so `-1d4` lowers the total.
                int termTotal = keptInTerm.Sum() * sign;
                grandTotal += termTotal;

                // Criticals are checked only for a lone d20 without a keep suffix, and only the
                // first die counts. The flags are never reset, so one qualifying term marks the
                // whole expression.
                if (count == 1 && sides == 20 && !hasKeep)
                {
                    if (termRolls[0] == 20)
                    {
                        isCritSuccess = true;
                    }

                    if (termRolls[0] == 1)
                    {
                        isCritFailure = true;
                    }
                }
            }
        }

        if (hasTargetSuccess)
        {
            // In success mode, the count replaces the summed total, so constants and dice sums are
            // left out of Total even though Modifier still reports the constants.
            grandTotal = totalSuccesses;
        }

        string rolls = string.Join(", ", keptRolls);
        string droppedStr = droppedRolls.Count > 0 ? $" (dropped: {string.Join(", ", droppedRolls)})" : "";
        string modifierStr = consolidatedModifier > 0 ? $" + {consolidatedModifier}" : consolidatedModifier < 0 ? $" - {Math.Abs(consolidatedModifier)}" : "";

        if (hasTargetSuccess)
        {
            description.Append($"[{rolls}]{droppedStr} -> {totalSuccesses} success(es)");
        }
        else
        {
            description.Append($"[{rolls}]{droppedStr}{modifierStr} = {grandTotal}");
        }

        if (isCritSuccess)
        {
            description.Append(" (CRITICAL SUCCESS!)");
        }

        if (isCritFailure)
        {
            description.Append(" (CRITICAL FAILURE!)");
        }

        // The lists are handed out as read-only wrappers around the lists built during this call.
        return new RpgRollResult(
            Notation: notation,
            Total: grandTotal,
            AllRolls: allRolls.AsReadOnly(),
            KeptRolls: keptRolls.AsReadOnly(),
            DroppedRolls: droppedRolls.AsReadOnly(),
            Modifier: consolidatedModifier,
            Successes: totalSuccesses,
            IsCriticalSuccess: isCritSuccess,
            IsCriticalFailure: isCritFailure,
            Description: description.ToString()
        );
    }

    /// <inheritdoc/>
    public RpgRollResult RollAdvantage(DiceType die = DiceType.D20, int modifier = 0)
    {
        int sides = (int)die;
        int r1 = _roller.RollOnce(die);
        int r2 = _roller.RollOnce(die);

        // On a D20, a critical success needs the higher die to be 20. With rolls 7 and 18 and
        // modifier 3, 18 is kept, 7 is dropped and the total is 21, recorded as `2d20kh1+3`.
        int kept = Math.Max(r1, r2);
        int dropped = Math.Min(r1, r2);
        int grandTotal = kept + modifier;

        bool isCritSuccess = die == DiceType.D20 && kept == 20;
        bool isCritFailure = die == DiceType.D20 && kept == 1;

        string modifierStr = modifier > 0 ? $" + {modifier}" : modifier < 0 ? $" - {Math.Abs(modifier)}" : "";
        string desc = $"Rolled 2d{sides}kh1{modifierStr} (Advantage): [{kept}] (dropped: {dropped}){modifierStr} = {grandTotal}";

        return new RpgRollResult(
            Notation: $"2d{sides}kh1{(modifier >= 0 ? $"+{modifier}" : $"{modifier}")}",
            Total: grandTotal,
            AllRolls: new[] { r1, r2 },
            KeptRolls: new[] { kept },
            DroppedRolls: new[] { dropped },
            Modifier: modifier,
            Successes: 0,
            IsCriticalSuccess: isCritSuccess,
            IsCriticalFailure: isCritFailure,
            Description: desc
        );
    }

    /// <inheritdoc/>
    public RpgRollResult RollDisadvantage(DiceType die = DiceType.D20, int modifier = 0)
    {
        int sides = (int)die;
        int r1 = _roller.RollOnce(die);
        int r2 = _roller.RollOnce(die);

        // The lower die is kept, so on a D20 a critical success needs both dice to be 20, while a
        // single 1 is enough for a critical failure.
        int kept = Math.Min(r1, r2);
        int dropped = Math.Max(r1, r2);
        int grandTotal = kept + modifier;

        bool isCritSuccess = die == DiceType.D20 && kept == 20;
        bool isCritFailure = die == DiceType.D20 && kept == 1;

        string modifierStr = modifier > 0 ? $" + {modifier}" : modifier < 0 ? $" - {Math.Abs(modifier)}" : "";
        string desc = $"Rolled 2d{sides}kl1{modifierStr} (Disadvantage): [{kept}] (dropped: {dropped}){modifierStr} = {grandTotal}";

        return new RpgRollResult(
            Notation: $"2d{sides}kl1{(modifier >= 0 ? $"+{modifier}" : $"{modifier}")}",
            Total: grandTotal,
            AllRolls: new[] { r1, r2 },
            KeptRolls: new[] { kept },
            DroppedRolls: new[] { dropped },
            Modifier: modifier,
            Successes: 0,
            IsCriticalSuccess: isCritSuccess,
            IsCriticalFailure: isCritFailure,
            Description: desc
        );
    }

    /// <inheritdoc/>
    public RpgRollResult RollPool(int poolSize, DiceType die = DiceType.D10, int targetSuccess = 8, bool explodeTens = false, bool onesSubtract = false)
    {
        // A pool of zero or fewer dice throws `ArgumentOutOfRangeException`.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(poolSize);

        int sides = (int)die;
        List<int> rolls = [];
        int successes = 0;

        for (int i = 0; i < poolSize; i++)
        {
            int roll = _roller.RollOnce(die);
            rolls.Add(roll);

            if (roll >= targetSuccess)
            {
                successes++;
            }

            // When onesSubtract is set, each 1 takes away one success, so the net count can drop
            // below zero.
            if (onesSubtract && roll == 1)
            {
                successes--;
            }

            // Extra dice from an explosion follow the same success and ones rules and are added to
            // the pool. They can explode again whenever they also show the maximum.
            if (explodeTens && roll == sides)
            {
                int extra = roll;
                while (extra == sides)
                {
                    extra = _roller.RollOnce(die);
                    rolls.Add(extra);

                    if (extra >= targetSuccess)
                    {
                        successes++;
                    }

                    if (onesSubtract && extra == 1)
                    {
                        successes--;
                    }
                }
            }
        }

        // A pool botches when the net count is negative, or when it is zero and any 1 was rolled,
        // even if onesSubtract is off. With target 8 and onesSubtract on, rolls 9, 1, 4 net to 0
        // and include a 1, so the pool botches.
        bool isBotch = successes < 0 || (successes == 0 && rolls.Contains(1));

        string notation = $"{poolSize}d{sides}>={targetSuccess}";
        string desc = $"Rolled {notation} pool: [{string.Join(", ", rolls)}] -> {successes} net success(es){(isBotch ? " (BOTCH!)" : "")}";

        // Total is clamped at zero while Successes keeps the signed net value, and every rolled
        // die is reported as kept.
        return new RpgRollResult(
            Notation: notation,
            Total: Math.Max(0, successes),
            AllRolls: rolls.AsReadOnly(),
            KeptRolls: rolls.AsReadOnly(),
            DroppedRolls: Array.Empty<int>(),
            Modifier: 0,
            Successes: successes,
            IsCriticalSuccess: false,
            IsCriticalFailure: isBotch,
            Description: desc
        );
    }

    private static List<string> SplitTerms(string input)
    {
        // Splits "4d6kh3+2-1" into ["4d6kh3", "+2", "-1"]
        List<string> terms = [];
        StringBuilder current = new();

        for (int i = 0; i < input.Length; i++)
        {
            char c = input[i];
            // A `+` or `-` at index 0 stays with the first term, and a sign right after `d` is not
            // treated as a separator. For example, `-1+d4` splits into `-1` and `+d4`.
            if ((c == '+' || c == '-') && i > 0 && input[i - 1] != 'd')
            {
                if (current.Length > 0)
                {
                    terms.Add(current.ToString());
                    current.Clear();
                }
            }
            current.Append(c);
        }

        // The text after the last separator is never flushed inside the loop, so it is added here.
        if (current.Length > 0)
        {
            terms.Add(current.ToString());
        }

        return terms;
    }
}
