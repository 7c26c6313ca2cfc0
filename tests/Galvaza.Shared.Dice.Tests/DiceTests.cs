/*
 * Checks the plain dice API, the typed rollers, the rolling channel and container registration.
 * ScriptedRoller hands out fixed values in a cycle and records each die asked for, so tests can
 * pin results in order and prove which die a wrapper passes on. Seeded Random instances cover the
 * real roller. The channel tests read rolls produced into a buffer of the given capacity, then end
 * production with Stop, Dispose, DisposeAsync or the caller's token.
 */
using System.Threading.Channels;
using Galvaza.Shared.Dice.DependencyInjection;
using Galvaza.Shared.Dice.Rpg;
using Galvaza.Shared.Dice.Types;
using Microsoft.Extensions.DependencyInjection;

namespace Galvaza.Shared.Dice.Tests;

public class DiceTests
{
    [Fact]
    public void DiceRoller_and_static_Dice_roll_every_face_of_the_die_and_no_other()
    {
        var roller = new DiceRoller(new Random(1));
        // Random(1) makes the 600 rolls repeatable; Distinct().Order() compares only which faces
        // appeared, so a missing face or any value outside 1 to 6 fails.
        Assert.Equal([1, 2, 3, 4, 5, 6], roller.RollMany(600, DiceType.D6).Distinct().Order());
        Assert.Equal(Enumerable.Range(1, 20), roller.Roll(DiceType.D20).Take(2000).Distinct().Order());

        Assert.InRange(DiceType.D100.RollOnce(), 1, 100);
        Assert.All(Dice.Roll().Take(50), r => Assert.InRange(r, 1, 6));
        Assert.All(DiceType.D4.Roll().Take(50), r => Assert.InRange(r, 1, 4));
        Assert.All(DiceType.D8.RollMany(3), r => Assert.InRange(r, 1, 8));
        // The length is checked as well, since an empty list would pass Assert.All.
        Assert.Equal(3, DiceType.D8.RollMany(3).Count);
        Assert.Equal([6, 15, 7], new[] { 1, 2, 3, 4, 5, 6, 7 }.RollCount());
    }

    [Fact]
    public void RollMany_takes_zero_and_refuses_a_negative_count()
    {
        // Zero is a valid count giving an empty list; a negative count throws, from the instance
        // method and from the DiceType extension alike.
        Assert.Empty(new DiceRoller().RollMany(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiceRoller().RollMany(-1));
        Assert.Throws<ArgumentOutOfRangeException>(() => DiceType.D6.RollMany(-1));
    }

    [Fact]
    public void TypedDiceRoller_rolls_its_own_die_through_the_roller()
    {
        // With values 7, 3, 4: RollOnce takes 7, RollMany(2) takes 3 and 4, and Roll then wraps to
        // 7 and 3 because ScriptedRoller indexes modulo the array length.
        var scripted = new ScriptedRoller(7, 3, 4);
        var d20 = new TypedDiceRoller<D20>(DiceType.D20, scripted);

        Assert.Equal(7, d20.RollOnce());
        Assert.Equal([3, 4], d20.RollMany(2));
        Assert.Equal([7, 3], d20.Roll().Take(2));
        // Every recorded request being D20 shows the typed roller passes its own die rather than
        // the D6 default.
        Assert.All(scripted.Asked, die => Assert.Equal(DiceType.D20, die));
        Assert.All(new TypedDiceRoller<D4>(DiceType.D4).Roll().Take(50), r => Assert.InRange(r, 1, 4));
    }

    /// <summary>
    /// The timeout turns a hung await on the channel into a failed test.
    /// </summary>
    [Fact(Timeout = 10000)]
    public async Task Channel_hands_out_rolls_in_order_until_stopped_and_disposed()
    {
        var scripted = new ScriptedRoller(1, 2, 3, 4);
        var channel = DiceType.D4.CreateChannel(capacity: 2, roller: scripted);
        Assert.Equal(DiceType.D4, channel.DieType);
        Assert.Equal(2, channel.Capacity);

        // Reads follow the scripted order 1, 2, 3 whichever of ReadAsync, TryRead after
        // WaitToReadAsync, or the exposed Reader is used.
        Assert.Equal(1, await channel.ReadAsync());
        await channel.Reader.WaitToReadAsync();
        Assert.True(channel.TryRead(out int second));
        Assert.Equal(2, second);
        Assert.Equal(3, await channel.Reader.ReadAsync());

        // After Stop the reader drains what was already buffered and then completes; with capacity
        // 2, between zero and two rolls may remain, hence a range rather than an exact count.
        channel.Stop();
        var left = new List<int>();
        await foreach (var roll in channel.Reader.ReadAllAsync())
        {
            left.Add(roll);
        }
        Assert.InRange(left.Count, 0, 2);
        Assert.False(channel.TryRead(out _));

        channel.Dispose();
        // Once disposed, both synchronous and asynchronous reads throw ObjectDisposedException.
        Assert.Throws<ObjectDisposedException>(() => channel.TryRead(out _));
        await Assert.ThrowsAsync<ObjectDisposedException>(async () => await channel.ReadAsync());
        Assert.All(scripted.Asked, die => Assert.Equal(DiceType.D4, die));
    }

    [Fact(Timeout = 10000)]
    public async Task Channel_from_a_roller_stops_on_dispose_async_and_on_the_callers_token()
    {
        var channel = new DiceRoller(new Random(2)).CreateChannel(DiceType.D12, 3);
        Assert.InRange(await channel.ReadAsync(), 1, 12);
        await channel.DisposeAsync();
        Assert.False(channel.IsRunning);

        using var cts = new CancellationTokenSource();
        await using var cancelled = DiceType.D6.CreateChannel(4, cancellationToken: cts.Token);
        // Cancelling the token given at creation must complete the reader, or this await foreach
        // would run until the timeout; rolls buffered before cancellation still arrive and must be
        // d6 values.
        cts.Cancel();
        await foreach (var roll in cancelled.Reader.ReadAllAsync())
        {
            Assert.InRange(roll, 1, 6);
        }
    }

    [Fact(Timeout = 10000)]
    public async Task Channel_refuses_bad_arguments_and_passes_on_a_roller_failure()
    {
        // Capacity must be positive, and the roller extension refuses a null receiver.
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiceChannel(capacity: 0));
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiceRoller().CreateChannel(capacity: -1));
        Assert.Throws<ArgumentNullException>(() => ((IDiceRoller)null!).CreateChannel());

        await using var channel = new ThrowingRoller().CreateChannel();
        // A roller exception is not swallowed: the next read fails with ChannelClosedException
        // carrying the roller's InvalidOperationException as its inner exception.
        var ex = await Assert.ThrowsAsync<ChannelClosedException>(async () => await channel.ReadAsync());
        Assert.IsType<InvalidOperationException>(ex.InnerException);
    }

    [Fact]
    public void Registration_resolves_rollers_tags_systems_and_channel()
    {
        // After these two calls the container must resolve the base roller, a typed roller per die
        // tag with the matching DieType, the RPG roller, each game system, and a channel with the
        // given die and capacity.
        using var provider = new ServiceCollection()
            .AddGalvazaRpgDice()
            .AddDiceChannel(DiceType.D12, 4)
            .BuildServiceProvider();

        Assert.IsType<DiceRoller>(provider.GetRequiredService<IDiceRoller>());
        Assert.Equal(DiceType.D2, provider.GetRequiredService<IDiceRoller<D2>>().DieType);
        Assert.Equal(DiceType.D3, provider.GetRequiredService<IDiceRoller<D3>>().DieType);
        Assert.Equal(DiceType.D4, provider.GetRequiredService<IDiceRoller<D4>>().DieType);
        Assert.Equal(DiceType.D6, provider.GetRequiredService<IDiceRoller<D6>>().DieType);
        Assert.Equal(DiceType.D8, provider.GetRequiredService<IDiceRoller<D8>>().DieType);
        Assert.Equal(DiceType.D10, provider.GetRequiredService<IDiceRoller<D10>>().DieType);
        Assert.Equal(DiceType.D12, provider.GetRequiredService<IDiceRoller<D12>>().DieType);
        Assert.Equal(DiceType.D20, provider.GetRequiredService<IDiceRoller<D20>>().DieType);
        Assert.Equal(DiceType.D100, provider.GetRequiredService<IDiceRoller<D100>>().DieType);
        Assert.InRange(provider.GetRequiredService<IDiceRoller<D20>>().RollOnce(), 1, 20);

        Assert.InRange(provider.GetRequiredService<IRpgDiceRoller>().Roll("3d6").Total, 3, 18);
        Assert.InRange(provider.GetRequiredService<D20System>().RollCheck().Total, 1, 20);
        Assert.NotNull(provider.GetService<FateSystem>());
        Assert.NotNull(provider.GetService<WorldOfDarknessSystem>());
        Assert.NotNull(provider.GetService<PercentileSystem>());
        Assert.NotNull(provider.GetService<PbtaSystem>());
        Assert.NotNull(provider.GetService<GurpsSystem>());

        var channel = provider.GetRequiredService<IDiceChannel>();
        Assert.Equal(DiceType.D12, channel.DieType);
        Assert.Equal(4, channel.Capacity);
    }

    [Fact]
    public void Registered_rollers_use_the_containers_roller_and_lifetime()
    {
        // The typed roller must use the IDiceRoller already in the container: the scripted 9 comes
        // back and exactly one D10 request is recorded.
        var scripted = new ScriptedRoller(9);
        using var provider = new ServiceCollection()
            .AddSingleton<IDiceRoller>(scripted)
            .AddTypedDiceRoller<D10>(DiceType.D10)
            .BuildServiceProvider();
        Assert.Equal(9, provider.GetRequiredService<IDiceRoller<D10>>().RollOnce());
        Assert.Equal([DiceType.D10], scripted.Asked);

        // With a transient lifetime each resolution builds a new typed roller.
        using var transient = new ServiceCollection().AddGalvazaDice(ServiceLifetime.Transient).BuildServiceProvider();
        Assert.NotSame(transient.GetService<IDiceRoller<D6>>(), transient.GetService<IDiceRoller<D6>>());
        Assert.Throws<ArgumentNullException>(() => ((IServiceCollection)null!).AddGalvazaRpgDice());
    }

    /// <summary>
    /// Throws from every member so the channel test can see how a roller failure reaches readers.
    /// </summary>
    private sealed class ThrowingRoller : IDiceRoller
    {
        public int RollOnce(DiceType die = DiceType.D6) => throw new InvalidOperationException("broken");
        public IEnumerable<int> Roll(DiceType die = DiceType.D6) => throw new InvalidOperationException("broken");
        public IReadOnlyList<int> RollMany(int count, DiceType die = DiceType.D6) => throw new InvalidOperationException("broken");
    }
}
