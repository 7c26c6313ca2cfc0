namespace Galvaza.Shared.Dice.Games.Craps;

/// <summary>Game phase — come-out roll or point phase.</summary>
public enum CrapsPhase { ComeOut, Point }

/// <summary>A bet type in Craps.</summary>
public enum CrapsBetType { PassLine, DontPass }

/// <summary>Result of a two-dice craps roll.</summary>
public sealed record CrapsRollResult(
    int Die1,
    int Die2,
    int Total,
    CrapsPhase Phase,
    int Point,
    bool IsWin,
    bool IsLoss,
    bool IsSevenOut,
    bool IsPointHit,
    string Message);
