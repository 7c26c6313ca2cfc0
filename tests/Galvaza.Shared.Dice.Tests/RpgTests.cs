/*
 * Pins RpgDiceRoller's notation rules and each game system's reading of a roll by feeding
 * ScriptedRoller values through the Rpg helper, so totals can be traced by hand. The systems
 * report Total, Notation and a Description ending in the outcome; RpgDice reaches them with real
 * rolls, so those checks use ranges.
 */
using Galvaza.Shared.Dice.Rpg;
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice.Tests;

public class RpgTests
{
    private static RpgDiceRoller Rpg(params int[] values) => new(new ScriptedRoller(values));

    [Fact]
    public void Roll_keeps_the_highest_dice_and_adds_the_constant()
    {
        // The highest three of 3,5,1,6 are kept in descending order, 6+5+3=14, plus 2 gives 16;
        // the 1 is dropped.
        var result = Rpg(3, 5, 1, 6).Roll("4d6kh3+2");

        Assert.Equal(16, result.Total);
        Assert.Equal([3, 5, 1, 6], result.AllRolls);
        Assert.Equal([6, 5, 3], result.KeptRolls);
        Assert.Equal([1], result.DroppedRolls);
        Assert.Equal(2, result.Modifier);
        Assert.Equal("Rolled 4d6kh3+2: [6, 5, 3] (dropped: 1) + 2 = 16", result.ToString());
    }

    /// <summary>
    /// kl2 keeps 1 and 3 for 4; each 6 on 2d6! rolls again, 6+6+2+3=17; dF maps 1,2,3 to -1,0,+1;
    /// &gt;=8 counts 8, 10, 9; &gt;4 and s5 count 5 and 6; with k2 the dropped 5 is not tested.
    /// </summary>
    [Theory]
    [InlineData("4d6kl2", new[] { 3, 5, 1, 6 }, 4)]      // keep lowest
    [InlineData("2d6kh5", new[] { 2, 3 }, 5)]            // keep more than rolled keeps all
    [InlineData("2d6!", new[] { 6, 6, 2, 3 }, 17)]       // a six explodes, and so does the next
    [InlineData("10 - 1d4", new[] { 3 }, 7)]             // a minus negates a dice term
    [InlineData("1d6-2", new[] { 1 }, -1)]
    [InlineData("-2+d8", new[] { 8 }, 6)]                // leading sign, missing count
    [InlineData("4dF", new[] { 1, 2, 3, 3 }, 1)]         // Fate dice run -1 to +1
    [InlineData("5d10>=8", new[] { 8, 7, 10, 1, 9 }, 3)] // successes replace the sum
    [InlineData("3d6>4+2", new[] { 4, 5, 6 }, 2)]        // strict target drops the constant
    [InlineData("3d6s5", new[] { 4, 5, 6 }, 2)]
    [InlineData("4d6k2>=5", new[] { 6, 5, 5, 2 }, 2)]    // successes among kept dice only
    public void Roll_evaluates_each_notation_rule(string notation, int[] dice, int total)
    {
        Assert.Equal(total, Rpg(dice).Roll(notation).Total);
    }

    [Fact]
    public void Roll_flags_naturals_only_on_a_single_d20_and_rolls_fate_on_a_d3()
    {
        // Naturals are flagged only for a single d20 with no keep rule.
        Assert.True(Rpg(20).Roll("d20+1").IsCriticalSuccess);
        Assert.True(Rpg(1).Roll("1d20").IsCriticalFailure);
        Assert.False(Rpg(20).Roll("1d20kh1").IsCriticalSuccess);
        Assert.False(Rpg(20, 20).Roll("2d20").IsCriticalSuccess);

        var scripted = new ScriptedRoller(2);
        // Each Fate die is requested as a D3.
        new RpgDiceRoller(scripted).Roll("2dF");
        Assert.Equal([DiceType.D3, DiceType.D3], scripted.Asked);
    }

    [Theory]
    [InlineData("2x6")]
    [InlineData("4d6>=5kh3")]
    [InlineData("1d6+")]
    [InlineData(" ")]
    public void Roll_refuses_an_invalid_notation(string notation)
    {
        Assert.ThrowsAny<ArgumentException>(() => Rpg(1).Roll(notation));
    }

    [Fact]
    public void Advantage_keeps_the_higher_die_and_disadvantage_the_lower()
    {
        // Advantage keeps 20 for 22 and flags the kept 20 though two dice roll; disadvantage keeps
        // 1, minus 1 gives 0.
        var advantage = Rpg(1, 20).RollAdvantage(modifier: 2);
        Assert.Equal(22, advantage.Total);
        Assert.Equal([1], advantage.DroppedRolls);
        Assert.Equal("2d20kh1+2", advantage.Notation);
        Assert.True(advantage.IsCriticalSuccess);
        Assert.False(advantage.IsCriticalFailure);

        var disadvantage = Rpg(20, 1).RollDisadvantage(modifier: -1);
        Assert.Equal(0, disadvantage.Total);
        Assert.Equal("2d20kl1-1", disadvantage.Notation);
        Assert.True(disadvantage.IsCriticalFailure);
        Assert.False(disadvantage.IsCriticalSuccess);
    }

    [Fact]
    public void Pool_counts_successes_explodes_and_refuses_an_empty_pool()
    {
        // Three dice show 10, 9, 1 and the 10 explodes into 8; counting 8 or more gives 3, the 1
        // subtracts one, leaving 2.
        var pool = Rpg(10, 9, 1, 8).RollPool(3, explodeTens: true, onesSubtract: true);
        Assert.Equal([10, 9, 1, 8], pool.AllRolls);
        Assert.Equal(2, pool.Total);
        Assert.False(pool.IsCriticalFailure);

        Assert.Equal(1, Rpg(10, 1).RollPool(2).Successes);
        Assert.Throws<ArgumentOutOfRangeException>(() => Rpg(1).RollPool(0));
    }

    [Fact]
    public void D20System_checks_against_the_dc_and_rolls_ability_scores()
    {
        // 10+5 meets DC 15 exactly and succeeds; 10-2=8 fails; a natural 20 is critical even
        // against DC 30.
        var met = new D20System(Rpg(10)).RollCheck(5, 15);
        Assert.Equal(15, met.Total);
        Assert.EndsWith("vs DC 15 -> SUCCESS", met.Description);
        Assert.EndsWith("vs DC 15 -> FAILURE", new D20System(Rpg(10)).RollCheck(-2, 15).Description);
        Assert.Equal("1d20-2", new D20System(Rpg(10)).RollCheck(-2).Notation);
        Assert.True(new D20System(Rpg(20)).RollCheck(0, 30).IsCriticalSuccess);

        // Advantage keeps 12 for 13, meeting 13; 1,2,4,6 drops the 1 for 12, and the four-value
        // script gives 12 six times.
        Assert.EndsWith("-> SUCCESS", new D20System(Rpg(3, 12)).RollAdvantage(1, 13).Description);
        Assert.EndsWith("-> FAILURE", new D20System(Rpg(3, 12)).RollDisadvantage(1, 13).Description);
        Assert.Equal(12, new D20System(Rpg(1, 2, 4, 6)).RollAbilityScore().Total);
        Assert.Equal([12, 12, 12, 12, 12, 12], new D20System(Rpg(1, 2, 4, 6)).GenerateAbilityScores());
    }

    [Fact]
    public void FateSystem_adds_the_modifier_and_names_the_ladder_rung()
    {
        // 3,3,2,1 reads +1,+1,0,-1, plus 2 is 3; 9 lies past the ladder and reads Legendary (+8).
        var result = new FateSystem(Rpg(3, 3, 2, 1)).RollFate(2);
        Assert.Equal(3, result.Total);
        Assert.EndsWith("(Good (+3))", result.Description);
        Assert.Equal("4dF-1", new FateSystem(Rpg(2)).RollFate(-1).Notation);
        Assert.Equal("Legendary (+8)", FateSystem.GetLadderRating(9));
        Assert.Equal("Abysmal (-3)", FateSystem.GetLadderRating(-3));
    }

    [Fact]
    public void GurpsSystem_succeeds_at_or_under_the_modified_skill_and_floors_damage()
    {
        // 4+4+4=12 against 10+2 succeeds by 0, against 11 fails by 1; 17 fails even at skill 17.
        // Damage 1 on 1d6-3 is -2, raised to 1.
        var check = new GurpsSystem(Rpg(4, 4, 4)).RollSkillCheck(10, 2);
        Assert.Equal(12, check.Total);
        Assert.EndsWith("-> SUCCESS (Margin +0)", check.Description);
        Assert.EndsWith("-> FAILURE (Margin -1)", new GurpsSystem(Rpg(4, 4, 4)).RollSkillCheck(11).Description);
        Assert.EndsWith("-> FAILURE (Margin 0)", new GurpsSystem(Rpg(6, 6, 5)).RollSkillCheck(17).Description);

        var damage = new GurpsSystem(Rpg(1)).RollDamage("1d6-3");
        Assert.Equal(1, damage.Total);
        Assert.EndsWith("Adjusted to minimum damage 1", damage.Description);
        Assert.Equal(3, new GurpsSystem(Rpg(6)).RollDamage("1d6-3").Total);
    }

    [Fact]
    public void GurpsSystem_criticals_follow_the_roll_and_the_skill()
    {
        // 4 is critical at skill 3, 5 needs skill 15, 6 needs 16; 17 fumbles at skill 15 or less,
        // and 14 against 4 is ten over.
        Assert.True(GurpsSystem.IsCriticalSuccess(4, 3));
        Assert.True(GurpsSystem.IsCriticalSuccess(5, 15));
        Assert.False(GurpsSystem.IsCriticalSuccess(5, 14));
        Assert.True(GurpsSystem.IsCriticalSuccess(6, 16));
        Assert.False(GurpsSystem.IsCriticalSuccess(6, 15));

        Assert.True(GurpsSystem.IsCriticalFailure(18, 20));
        Assert.True(GurpsSystem.IsCriticalFailure(17, 15));
        Assert.False(GurpsSystem.IsCriticalFailure(17, 16));
        Assert.True(GurpsSystem.IsCriticalFailure(14, 4));
        Assert.False(GurpsSystem.IsCriticalFailure(13, 4));

        // 1+1+3=5 is critical only against the modified skill 15, so the modifier counts.
        var fumble = new GurpsSystem(Rpg(6, 6, 5)).RollSkillCheck(15);
        Assert.True(fumble.IsCriticalFailure);
        Assert.EndsWith("CRITICAL FAILURE (Margin -2)", fumble.Description);
        Assert.True(new GurpsSystem(Rpg(1, 1, 3)).RollSkillCheck(13, 2).IsCriticalSuccess);
    }

    /// <summary>
    /// 4+5+1=10 is full, 3+3+1=7 partial, 3+3-1=5 a miss.
    /// </summary>
    [Theory]
    [InlineData(4, 5, 1, "FULL SUCCESS (10+)")]
    [InlineData(3, 3, 1, "PARTIAL SUCCESS / COMPROMISE (7-9)")]
    [InlineData(3, 3, -1, "MISS / TROUBLE (6-)")]
    public void PbtaSystem_names_the_band_of_2d6_plus_stat(int d1, int d2, int stat, string outcome)
    {
        Assert.EndsWith("-> " + outcome, new PbtaSystem(Rpg(d1, d2)).Roll2D6(stat).Description);
    }

    /// <summary>
    /// Against 60, 12 is a fifth, 30 a half; at skill 40 a 96 fumbles. Skill 10-20 becomes 1, and a
    /// 1 is still critical.
    /// </summary>
    [Theory]
    [InlineData(5, 60, 0, "CRITICAL SUCCESS")]
    [InlineData(12, 60, 0, "EXTREME SUCCESS")]
    [InlineData(30, 60, 0, "HARD SUCCESS")]
    [InlineData(60, 60, 0, "REGULAR SUCCESS")]
    [InlineData(97, 60, 0, "FAILURE")]
    [InlineData(100, 60, 0, "FUMBLE")]
    [InlineData(96, 40, 0, "FUMBLE")]
    [InlineData(1, 10, -20, "CRITICAL SUCCESS")]
    public void PercentileSystem_grades_the_roll_against_the_skill(int roll, int skill, int modifier, string level)
    {
        var scripted = new ScriptedRoller(roll);
        var result = new PercentileSystem(new RpgDiceRoller(scripted)).RollCheck(skill, modifier);

        Assert.EndsWith("-> " + level, result.Description);
        Assert.Equal(level == "FUMBLE", result.IsCriticalFailure);
        Assert.Equal(level == "CRITICAL SUCCESS", result.IsCriticalSuccess);
        Assert.Equal([DiceType.D100], scripted.Asked);
    }

    [Fact]
    public void PercentileSystem_clamps_the_modified_skill_at_one()
    {
        Assert.EndsWith("(skill 10 + mod -20 = 1) -> FAILURE", new PercentileSystem(Rpg(2)).RollCheck(10, -20).Description);
    }

    [Fact]
    public void WorldOfDarknessSystem_explodes_tens_and_botches_on_ones()
    {
        // 1 and 3 give -1 successes, a total floored at 0, and a botch; with difficulty 9 only 1
        // and 9 are drawn, so the 10 never rolls.
        var pool = new WorldOfDarknessSystem(Rpg(10, 9, 1, 8)).RollPool(3);
        Assert.Equal(2, pool.Total);

        var botch = new WorldOfDarknessSystem(Rpg(1, 3)).RollPool(2);
        Assert.Equal(-1, botch.Successes);
        Assert.Equal(0, botch.Total);
        Assert.True(botch.IsCriticalFailure);
        Assert.True(new WorldOfDarknessSystem(Rpg(1, 9)).RollPool(2).IsCriticalFailure);
        Assert.Equal(1, new WorldOfDarknessSystem(Rpg(1, 9, 10)).RollPool(2, targetDifficulty: 9, onesSubtract: false).Total);
    }

    [Fact]
    public void RpgDice_front_reaches_each_system()
    {
        // A zero modifier shows as +0; 1d4-9 is at most -5, so damage floors to 1.
        Assert.InRange(RpgDice.Roll("3d6").Total, 3, 18);
        Assert.Equal("2d20kh1+0", RpgDice.RollAdvantage().Notation);
        Assert.Equal("2d20kl1+0", RpgDice.RollDisadvantage().Notation);
        Assert.InRange(RpgDice.RollFate().Total, -4, 4);
        Assert.StartsWith("3d10>=8", RpgDice.RollPool(3).Notation);
        Assert.InRange(RpgDice.RollPercentile(50).Total, 1, 100);
        Assert.InRange(RpgDice.Roll2D6().Total, 2, 12);
        Assert.StartsWith("Rolled 3d6 = ", RpgDice.RollGurps(10).Description);
        Assert.Equal(1, RpgDice.RollGurpsDamage("1d4-9").Total);
    }
}
