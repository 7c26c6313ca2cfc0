namespace Galvaza.Shared.Dice.Types;

/// <summary>Generic tag for a two-sided die, used as the TDice of <see cref="IDiceRoller{TDice}"/>.</summary>
public sealed class D2;

/// <summary>Generic tag for a three-sided die.</summary>
public sealed class D3;

/// <summary>Generic tag for a four-sided die.</summary>
public sealed class D4;

/// <summary>Generic tag for a six-sided die.</summary>
public sealed class D6;

/// <summary>Generic tag for an eight-sided die.</summary>
public sealed class D8;

/// <summary>Generic tag for a ten-sided die.</summary>
public sealed class D10;

/// <summary>Generic tag for a twelve-sided die.</summary>
public sealed class D12;

/// <summary>Generic tag for a twenty-sided die.</summary>
public sealed class D20;

/// <summary>Generic tag for a hundred-sided die.</summary>
public sealed class D100;
