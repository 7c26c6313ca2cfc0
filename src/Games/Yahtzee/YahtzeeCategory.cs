/*
 * Lists the scoring categories of a Yahtzee card, upper then lower.
 */
namespace Galvaza.Shared.Dice.Games.Yahtzee;

public enum YahtzeeCategory
{
    // Upper section
    Ones, Twos, Threes, Fours, Fives, Sixes,
    // Lower section
    ThreeOfAKind, FourOfAKind, FullHouse, SmallStraight, LargeStraight, Yahtzee, Chance
}
