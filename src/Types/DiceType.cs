/*
 * Each value equals the die's face count, so D100 is 100.
 */
namespace Galvaza.Shared.Dice.Types;

/// <summary>Supported dice types.</summary>
public enum DiceType
{
    D2  = 2,
    D3  = 3,
    D4  = 4,
    D6  = 6,
    D8  = 8,
    D10 = 10,
    D12 = 12,
    D20 = 20,
    D100 = 100
}
