/*
 * Drives each dice game with ScriptedRoller so every die value is known and outcomes can be traced
 * by hand: craps bets, Farkle scoring and turn flow, Liar's Dice bidding and elimination, Pig
 * busts and holds, Ship Captain Crew qualification and cargo, and Yahtzee holds and category
 * scores. ScriptedRoller restarts its values after the last one, so a short sequence gives
 * identical hands.
 */
using Galvaza.Shared.Dice.Games.Craps;
using Galvaza.Shared.Dice.Games.Farkle;
using Galvaza.Shared.Dice.Games.LiarsDice;
using Galvaza.Shared.Dice.Games.Pig;
using Galvaza.Shared.Dice.Games.ShipCaptainCrew;
using Galvaza.Shared.Dice.Games.Yahtzee;

namespace Galvaza.Shared.Dice.Tests;

public class CrapsTests
{
    [Fact]
    public void Pass_line_wins_when_the_point_is_hit()
    {
        // Dice come in pairs: 2+3 sets point 5, 4+2 makes 6 which settles nothing, and 1+4 makes 5
        // again, winning the pass line.
        var game = new CrapsGame(new ScriptedRoller(2, 3, 4, 2, 1, 4)) { BetType = CrapsBetType.PassLine };

        Assert.Equal(5, game.Roll().Point);
        Assert.Equal(CrapsPhase.Point, game.Phase);
        Assert.False(game.Roll().IsWin);
        var hit = game.Roll();

        Assert.True(hit.IsWin);
        Assert.True(hit.IsPointHit);
        // The result reports the Point phase and point 5 it settled under, while the game has
        // already reset to come-out with point 0.
        Assert.Equal((CrapsPhase.Point, 5), (hit.Phase, hit.Point));
        Assert.Equal((CrapsPhase.ComeOut, 0), (game.Phase, game.Point));
    }

    /// <summary>
    /// Two dice settle on the come-out with point 0; four dice set point 5 first and settle on the
    /// second pair. Don't Pass on 12 neither wins nor loses.
    /// </summary>
    [Theory]
    [InlineData(CrapsBetType.DontPass, new[] { 3, 4 }, false, true, 0)]        // natural 7
    [InlineData(CrapsBetType.PassLine, new[] { 5, 6 }, true, false, 0)]        // natural 11
    [InlineData(CrapsBetType.DontPass, new[] { 6, 6 }, false, false, 0)]       // bar 12 pushes
    [InlineData(CrapsBetType.DontPass, new[] { 1, 2 }, true, false, 0)]        // craps 3
    [InlineData(CrapsBetType.PassLine, new[] { 1, 1 }, false, true, 0)]        // craps 2
    [InlineData(CrapsBetType.DontPass, new[] { 2, 3, 3, 4 }, true, false, 5)]  // seven out
    [InlineData(CrapsBetType.PassLine, new[] { 2, 3, 3, 4 }, false, true, 5)]
    [InlineData(CrapsBetType.DontPass, new[] { 2, 3, 1, 4 }, false, true, 5)]  // point hit
    public void Each_bet_settles_by_the_rules(CrapsBetType bet, int[] dice, bool win, bool loss, int point)
    {
        var game = new CrapsGame(new ScriptedRoller(dice)) { BetType = bet };
        var result = game.Roll();
        if (dice.Length > 2)
        {
            result = game.Roll();
        }

        Assert.Equal((win, loss, point), (result.IsWin, result.IsLoss, result.Point));
        // Seven-out is expected only when the second pair sums to 7, as 3+4 does; a come-out 7 is
        // a natural instead.
        Assert.Equal(dice.Length > 2 && dice[2] + dice[3] == 7, result.IsSevenOut);
        Assert.Equal(CrapsPhase.ComeOut, game.Phase);
    }
}

public class FarkleTests
{
    [Fact]
    public void Scoring_dice_are_set_aside_and_the_turn_is_banked()
    {
        // Of 1, 5, 2, 3, 3, 6 only the 1 and 5 score, together 150, leaving four dice; banking 150
        // reaches the constructor's 150, ending the game.
        var game = new FarkleGame(150, new ScriptedRoller(1, 5, 2, 3, 3, 6));

        var roll = game.Roll();
        Assert.Equal(150, roll.RollScore);
        Assert.Equal([1, 5], roll.ScoringDice);
        Assert.Equal(4, game.DiceToRoll);

        Assert.True(game.BankPoints().IsBanked);
        Assert.Equal(150, game.TotalBankedScore);
        Assert.True(game.IsGameOver);
        Assert.Throws<InvalidOperationException>(() => game.Roll());
    }

    /// <summary>
    /// The best reading is expected: 1,1,1,1,5,2 gives 1050, four ones plus a five; 1,1,1,5,5 gives
    /// 1100; 4,4,4,2,3 scores only the triple; the last row has no scoring die.
    /// </summary>
    [Theory]
    [InlineData(new[] { 3, 1, 2, 5, 4, 6 }, 1500)] // straight
    [InlineData(new[] { 2, 4, 6, 2, 4, 6 }, 1500)] // three pairs
    [InlineData(new[] { 3, 5, 3, 5, 3, 5 }, 2500)] // two triples
    [InlineData(new[] { 2, 2, 2, 2, 2, 2 }, 3000)]
    [InlineData(new[] { 6, 6, 6, 6, 6, 3 }, 2000)]
    [InlineData(new[] { 1, 1, 1, 1, 5, 2 }, 1050)]
    [InlineData(new[] { 1, 1, 1, 5, 5 }, 1100)]
    [InlineData(new[] { 4, 4, 4, 2, 3 }, 400)]
    [InlineData(new[] { 2, 3, 4, 6, 6, 2 }, 0)]
    public void Scoring_takes_the_best_combination(int[] dice, int score)
    {
        Assert.Equal(score, FarkleScoring.CalculateBestScore(dice).Score);
    }

    [Fact]
    public void Hot_dice_give_six_again_and_a_farkle_loses_the_turn()
    {
        // Triples of ones and fives score all six dice for 2500, so hot dice hand back six;
        // 2,2,3,4,6,6 then scores nothing and the farkle loses that 2500.
        var game = new FarkleGame(roller: new ScriptedRoller(1, 1, 1, 5, 5, 5, 2, 2, 3, 4, 6, 6));

        var hot = game.Roll();
        Assert.True(hot.IsHotDice);
        Assert.Equal((2500, 6), (hot.TurnAccumulatedScore, game.DiceToRoll));

        var farkle = game.Roll();
        Assert.True(farkle.IsFarkle);
        Assert.Contains("Lost 2500 points", farkle.Message);
        // The lost points reach neither the turn nor the bank, and BankPoints right after a farkle
        // throws.
        Assert.Equal((0, 0), (game.TurnAccumulatedScore, game.TotalBankedScore));
        Assert.Throws<InvalidOperationException>(() => game.BankPoints());
    }
}

public class LiarsDiceTests
{
    // Every player's hand comes out as 1, 4, 2, 3, 6.
    private static LiarsDiceGame Game(int players, bool onesAreWild = true) =>
        new(Enumerable.Range(1, players).Select(i => $"P{i}"), onesAreWild, new ScriptedRoller(1, 4, 2, 3, 6));

    [Fact]
    public void A_challenge_costs_the_loser_a_die_and_starts_a_new_round()
    {
        // Each hand holds one four and one wild one, so four fours exist: P1's bid is met and the
        // challenger P2 loses a die.
        var game = Game(2);

        game.PlaceBid(new LiarsDiceBid(4, 4));
        var met = game.ChallengeCurrentBid();
        Assert.Equal((4, false, "P2"), (met.ActualCount, met.WasLiar, met.LoserName));
        Assert.Equal(4, game.Players[1].CurrentDice.Count);
        Assert.Null(game.CurrentBid);

        // The loser opens the next round; P2 bids five fours, more than the hands hold, so P2 was
        // lying and drops to three dice.
        Assert.Equal(1, game.CurrentPlayerIndex);
        game.PlaceBid(new LiarsDiceBid(5, 4));
        var lie = game.ChallengeCurrentBid();
        Assert.Equal((true, "P2", "P2"), (lie.WasLiar, lie.BidderName, lie.LoserName));
        Assert.Equal(3, game.Players[1].DiceCount);
    }

    [Fact]
    public void A_bid_must_be_valid_and_higher_than_the_last()
    {
        var game = Game(2);
        // Challenging with no bid is an invalid operation; a face above 6 or a quantity of 0 is a
        // bad argument.
        Assert.Throws<InvalidOperationException>(() => game.ChallengeCurrentBid());
        Assert.Throws<ArgumentException>(() => game.PlaceBid(new LiarsDiceBid(1, 7)));
        Assert.Throws<ArgumentException>(() => game.PlaceBid(new LiarsDiceBid(0, 3)));

        // A bid must raise the last: the same quantity needs a higher face, while a higher
        // quantity accepts any face.
        game.PlaceBid(new LiarsDiceBid(3, 4));
        Assert.Throws<InvalidOperationException>(() => game.PlaceBid(new LiarsDiceBid(3, 3)));
        game.PlaceBid(new LiarsDiceBid(3, 5));
        game.PlaceBid(new LiarsDiceBid(4, 2));
        Assert.Throws<ArgumentException>(() => Game(1));
    }

    /// <summary>
    /// Two hands hold two fours and two ones: wild ones make four fours, a bid on ones counts only
    /// real ones, and without wilds fours count 2.
    /// </summary>
    [Theory]
    [InlineData(true, 4, 4)]
    [InlineData(true, 1, 2)]  // a bid on ones counts real ones only
    [InlineData(false, 4, 2)]
    public void Ones_count_toward_other_faces_only_when_wild(bool onesAreWild, int face, int count)
    {
        var game = Game(2, onesAreWild);
        game.PlaceBid(new LiarsDiceBid(1, face));
        Assert.Equal(count, game.ChallengeCurrentBid().ActualCount);
    }

    [Fact]
    public void An_eliminated_player_holds_no_dice_and_the_last_one_standing_wins()
    {
        var game = Game(3);
        // P2's and P3's full hands alone hold four counted fours, so a bid of 3 is always met and
        // P1, challenging, loses a die; as loser P1 opens every round, so five rounds empty P1's
        // hand.
        for (int i = 0; i < 5; i++)
        {
            game.PlaceBid(new LiarsDiceBid(1, 4));
            game.PlaceBid(new LiarsDiceBid(2, 4));
            game.PlaceBid(new LiarsDiceBid(3, 4));
            Assert.Equal("P1", game.ChallengeCurrentBid().LoserName);
        }

        // The eliminated P1 holds an empty hand and play passes to P2 at index 1; two players with
        // dice keep the game going.
        Assert.Empty(game.Players[0].CurrentDice);
        Assert.All(game.Players, p => Assert.Equal(p.DiceCount, p.CurrentDice.Count));
        Assert.Equal(1, game.CurrentPlayerIndex);
        Assert.False(game.IsGameOver);
        Assert.Null(game.Winner);

        game.PlaceBid(new LiarsDiceBid(1, 4));
        game.PlaceBid(new LiarsDiceBid(2, 4));
        Assert.Equal("P3", game.ChallengeCurrentBid().BidderName);
        while (!game.IsGameOver)
        {
            game.PlaceBid(new LiarsDiceBid(1, 4));
            game.ChallengeCurrentBid();
        }
        Assert.Single(game.Players, p => p.DiceCount > 0);
        Assert.Equal(game.Players.Single(p => p.DiceCount > 0), game.Winner);
    }
}

public class PigTests
{
    [Fact]
    public void Rolls_add_up_a_one_busts_and_holding_to_the_target_wins()
    {
        // Target 15 with 4, 5, 1, 6: 4+5 gives a turn of 9, held; the 1 busts, leaving 0 and 9,
        // and Hold then throws; the 6 reaches 15, flagged as winning, but only Hold ends the game.
        var game = new PigGame(15, new ScriptedRoller(4, 5, 1, 6));

        game.Roll();
        Assert.Equal(9, game.Roll().TurnTotal);
        Assert.Equal(9, game.Hold().TotalScore);

        var bust = game.Roll();
        Assert.True(bust.IsBust);
        Assert.Equal((0, 9), (game.CurrentTurnScore, game.TotalScore));
        Assert.Throws<InvalidOperationException>(() => game.Hold());

        Assert.True(game.Roll().IsWinner);
        Assert.False(game.IsGameOver);
        Assert.True(game.Hold().IsWinner);
        Assert.True(game.IsGameOver);
        Assert.Throws<InvalidOperationException>(() => game.Roll());
    }
}

public class ShipCaptainCrewTests
{
    [Fact]
    public void Players_qualify_in_up_to_three_rolls_and_the_best_cargo_wins()
    {
        // Ann's 6,5,4 leaves 2 and 3 as cargo, 5. Bo starts at zeros; 6,2,2,3,1 gives only a ship;
        // four rerolled dice draw 1,5,3,2, the 5 moving beside the ship; three more draw 4,6,6 for
        // cargo 12.
        var game = new ShipCaptainCrewGame(["Ann", "Bo"], new ScriptedRoller(6, 5, 4, 2, 3, 6, 2, 2, 3, 1, 1, 5, 3, 2, 4, 6, 6));

        game.RollCurrentTurn();
        Assert.Equal([6, 5, 4, 2, 3], game.CurrentTurn!.Dice);
        Assert.Equal(5, game.CurrentTurn.CargoScore);
        game.FinishCurrentTurn();

        var bo = game.CurrentTurn!;
        Assert.Equal([0, 0, 0, 0, 0], bo.Dice);
        game.RollCurrentTurn();
        Assert.Equal([6, 2, 2, 3, 1], bo.Dice);
        game.RollCurrentTurn();
        Assert.Equal([6, 5, 1, 3, 2], bo.Dice);
        game.RollCurrentTurn();
        Assert.Equal([6, 5, 4, 6, 6], bo.Dice);
        Assert.Equal(12, bo.CargoScore);
        Assert.Throws<InvalidOperationException>(() => game.RollCurrentTurn());

        game.FinishCurrentTurn();
        // Bo's 12 beats Ann's 5; finishing after the game ends throws, and an empty player list is
        // refused.
        Assert.True(game.IsGameOver);
        Assert.Equal("Bo", game.Winner!.PlayerName);
        Assert.Throws<InvalidOperationException>(() => game.FinishCurrentTurn());
        Assert.Throws<ArgumentException>(() => new ShipCaptainCrewGame([]));
    }

    [Fact]
    public void Captain_and_crew_count_only_after_the_ship_and_cargo_only_once_qualified()
    {
        // Without a 6 neither 5 nor 4 counts; 6,4,1,2,3 finds the ship but no 5, so the 4 is not
        // crew; the last roll still lacks a 5, leaving cargo 0.
        var turn = new ShipCaptainCrewTurn("Ann", new ScriptedRoller(5, 4, 1, 2, 3, 6, 4, 1, 2, 3, 4, 2, 1, 3));

        turn.Roll();
        Assert.False(turn.HasShip || turn.HasCaptain || turn.HasCrew);
        turn.Roll();
        Assert.True(turn.HasShip);
        Assert.False(turn.HasCrew);
        turn.Roll();
        Assert.False(turn.HasQualified);
        Assert.Equal([4, 2, 1, 3], turn.CargoDice);
        Assert.Equal(0, turn.CargoScore);
        Assert.Equal(0, turn.RollsRemaining);
    }

    [Fact]
    public void A_qualified_ship_rerolls_only_its_two_cargo_dice()
    {
        // The first roll qualifies with cargo 1+1=2; the second draws only two values, 6 and 6,
        // for cargo 12.
        var turn = new ShipCaptainCrewTurn("Ann", new ScriptedRoller(6, 5, 4, 1, 1, 6, 6));
        turn.Roll();
        Assert.Equal(2, turn.CargoScore);
        turn.Roll();
        Assert.Equal([6, 5, 4, 6, 6], turn.Dice);
        Assert.Equal(12, turn.CargoScore);
    }
}

public class YahtzeeTests
{
    [Fact]
    public void Held_dice_stay_and_the_scored_category_starts_a_new_turn()
    {
        // Hold ignores index 9 without error; the two held 2s stay while 2, 3, 3 refill the rest,
        // making a full house worth 25.
        var game = new YahtzeeGame(new ScriptedRoller(2, 2, 3, 3, 5, 2, 3, 3));
        Assert.Throws<InvalidOperationException>(() => game.ScoreCategory(YahtzeeCategory.Chance));

        game.Roll();
        game.Hold(0, 1, 9);
        Assert.Equal([2, 2, 2, 3, 3], game.Roll());

        Assert.True(game.ScoreCategory(YahtzeeCategory.FullHouse));
        Assert.Equal(25, game.ScoreCard.TotalScore);
        // Scoring starts a fresh turn with three rolls and nothing held; a filled category returns
        // false and leaves the turn's rolls unchanged.
        Assert.Equal(3, game.CurrentTurn.RollsRemaining);
        Assert.Equal([false, false, false, false, false], game.CurrentTurn.Held);

        game.Roll();
        Assert.False(game.ScoreCategory(YahtzeeCategory.FullHouse));
        Assert.Equal(2, game.CurrentTurn.RollsRemaining);
    }

    [Fact]
    public void A_turn_has_three_rolls_and_unheld_dice_roll_again()
    {
        // After Unhold(0) only the last die, 5, stays held, so the other four take 6, 1, 2, 3; a
        // fourth roll throws.
        var turn = new YahtzeeTurn(new ScriptedRoller(1, 2, 3, 4, 5, 6));
        turn.Roll();
        turn.Hold(0, 4);
        turn.Unhold(0);
        Assert.Equal([6, 1, 2, 3, 5], turn.Roll());
        turn.Roll();
        Assert.Throws<InvalidOperationException>(() => turn.Roll());
    }

    /// <summary>
    /// Straights ignore order: 1,2,2,3,4 holds four in a row. Three of a kind sums all dice,
    /// 4+4+4+1+2=15; chance sums everything to 18.
    /// </summary>
    [Theory]
    [InlineData(YahtzeeCategory.SmallStraight, new[] { 1, 2, 2, 3, 4 }, 30)]
    [InlineData(YahtzeeCategory.SmallStraight, new[] { 2, 3, 4, 5, 6 }, 30)]
    [InlineData(YahtzeeCategory.SmallStraight, new[] { 1, 2, 3, 5, 6 }, 0)]
    [InlineData(YahtzeeCategory.LargeStraight, new[] { 6, 2, 4, 3, 5 }, 40)]
    [InlineData(YahtzeeCategory.LargeStraight, new[] { 1, 2, 3, 4, 6 }, 0)]
    [InlineData(YahtzeeCategory.FullHouse, new[] { 2, 2, 3, 3, 3 }, 25)]
    [InlineData(YahtzeeCategory.FullHouse, new[] { 2, 2, 3, 3, 4 }, 0)]
    [InlineData(YahtzeeCategory.ThreeOfAKind, new[] { 4, 4, 4, 1, 2 }, 15)]
    [InlineData(YahtzeeCategory.FourOfAKind, new[] { 4, 4, 4, 1, 2 }, 0)]
    [InlineData(YahtzeeCategory.Yahtzee, new[] { 5, 5, 5, 5, 5 }, 50)]
    [InlineData(YahtzeeCategory.Fives, new[] { 5, 5, 1, 5, 2 }, 15)]
    [InlineData(YahtzeeCategory.Chance, new[] { 5, 5, 1, 5, 2 }, 18)]
    public void Each_category_scores_by_its_rule(YahtzeeCategory category, int[] dice, int score)
    {
        Assert.Equal(score, new YahtzeeScoreCard().CalculatePotentialScore(category, dice));
    }

    [Fact]
    public void The_upper_bonus_needs_63_and_a_wrong_dice_count_stores_nothing()
    {
        var card = new YahtzeeScoreCard();
        // Dice [face,face,face,1,2] give ones 4 and twos 8, then 9, 12, 15, 18, a subtotal of 66.
        // The bonus is still 0 at 48, and 101 after crossing 63 shows a 35 bonus.
        for (int face = 1; face <= 6; face++)
        {
            Assert.Equal(0, card.UpperSectionBonus);
            card.ScoreCategory((YahtzeeCategory)(face - 1), [face, face, face, 1, 2]);
        }
        Assert.Equal(66, card.UpperSectionSubtotal);
        Assert.Equal(101, card.TotalScore);

        // A four-dice hand is refused and Chance stays unfilled.
        Assert.Throws<ArgumentException>(() => card.ScoreCategory(YahtzeeCategory.Chance, [1, 2, 3, 4]));
        Assert.False(card.IsCategoryFilled(YahtzeeCategory.Chance));
        Assert.False(card.IsComplete);
    }
}
