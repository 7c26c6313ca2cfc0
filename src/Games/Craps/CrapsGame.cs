using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Games.Craps;

/// <summary>
/// Game state for Craps, a classic casino dice game.
/// </summary>
public sealed class CrapsGame
{
    private readonly IDiceRoller _roller;

    /// <summary>
    /// Initializes a new instance of the <see cref="CrapsGame"/> class.
    /// </summary>
    /// <param name="roller">The dice roller to use.</param>
    public CrapsGame(IDiceRoller? roller = null)
    {
        _roller = roller ?? new DiceRoller();
    }

    /// <summary>
    /// Gets the current phase of the craps game.
    /// </summary>
    public CrapsPhase Phase { get; private set; } = CrapsPhase.ComeOut;

    /// <summary>
    /// Gets the point value if in the Point phase, or 0 when in ComeOut phase.
    /// </summary>
    public int Point { get; private set; }

    /// <summary>
    /// Gets or sets the type of bet placed at the start of the round.
    /// </summary>
    public CrapsBetType BetType { get; set; }

    /// <summary>
    /// Rolls two d6 and resolves the phase state.
    /// </summary>
    /// <returns>The result of the craps roll.</returns>
    public CrapsRollResult Roll()
    {
        int d1 = _roller.RollOnce(DiceType.D6);
        int d2 = _roller.RollOnce(DiceType.D6);
        // The two dice are rolled one after the other, so an injected roller sees Die1 and then
        // Die2.
        int sum = d1 + d2;

        if (Phase == CrapsPhase.ComeOut)
        {
            // On the come-out roll, 7 or 11 settles the bet at once and the phase stays ComeOut.
            if (sum == 7 || sum == 11)
            {
                bool passWin = BetType == CrapsBetType.PassLine;
                bool dontPassLoses = BetType == CrapsBetType.DontPass;
                string message = $"Natural {sum}! {(passWin ? "Pass Line wins!" : "Don't Pass loses!")}";
                return new CrapsRollResult(d1, d2, sum, Phase, Point, passWin, dontPassLoses, false, false, message);
            }
            else if (sum == 2 || sum == 3 || sum == 12)
            {
                // 12 is barred for Don't Pass. It is a push, not a win, so the flag is false for
                // 12 even with a Don't Pass bet.
                bool dontPassWin = BetType == CrapsBetType.DontPass && sum != 12;
                bool passLoses = BetType == CrapsBetType.PassLine;
                string message = $"Craps {sum}! {(passLoses ? "Pass Line loses!" : sum == 12 ? "Don't Pass pushes (bar 12)!" : "Don't Pass wins!")}";
                return new CrapsRollResult(d1, d2, sum, Phase, Point, dontPassWin, passLoses, false, false, message);
            }
            else
            {
                // Any of 4, 5, 6, 8, 9 or 10 becomes the point, and later rolls compare against
                // it.
                Point = sum;
                Phase = CrapsPhase.Point;
                string message = $"Point set to {Point}. Roll {Point} to win before rolling 7!";
                return new CrapsRollResult(d1, d2, sum, Phase, Point, false, false, false, false, message);
            }
        }
        else
        {
            // Phase is Point.
            if (sum == Point)
            {
                bool passWin = BetType == CrapsBetType.PassLine;
                bool dontPassLoses = BetType == CrapsBetType.DontPass;
                string message = $"Point {Point} hit! {(passWin ? "Pass Line wins!" : "Don't Pass loses!")}";

                // Round ends after a win, so return to ComeOut.
                Phase = CrapsPhase.ComeOut;
                Point = 0;

                // The state is reset to ComeOut and 0 before returning. The result still reports
                // the Point phase and the point that was hit, so callers see the state the roll
                // was made in.
                return new CrapsRollResult(d1, d2, sum, CrapsPhase.Point, sum, passWin, dontPassLoses, false, true, message);
            }
            else if (sum == 7)
            {
                bool dontPassWin = BetType == CrapsBetType.DontPass;
                bool passLoses = BetType == CrapsBetType.PassLine;
                string message = "Seven Out! " + (dontPassWin ? "Don't Pass wins!" : "Pass Line loses!");
                int point = Point;

                // Round ends after a 7, so return to ComeOut.
                Phase = CrapsPhase.ComeOut;
                Point = 0;

                // The result is built after the reset, so phase and point are written in directly.
                // The point field carries the point that was in play.
                return new CrapsRollResult(d1, d2, sum, CrapsPhase.Point, point, dontPassWin, passLoses, true, false, message);
            }
            else
            {
                // Any other sum leaves the phase and point unchanged, and the bet stays open.
                string message = $"Rolled {sum}. Point is {Point}. Roll again!";
                return new CrapsRollResult(d1, d2, sum, Phase, Point, false, false, false, false, message);
            }
        }
    }
}
