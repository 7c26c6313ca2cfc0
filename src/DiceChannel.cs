using System.Threading.Channels;
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

/// <summary>
/// Provides continuous, channel-backed results of tossing a single die.
/// </summary>
public sealed class DiceChannel : IDiceChannel
{
    private readonly Channel<int> _channel;
    private readonly CancellationTokenSource _cts;
    private readonly Task _fillTask;
    private readonly IDiceRoller _roller;

    /// <summary>
    /// Starts pre-rolling results of a single die into a bounded channel.
    /// </summary>
    /// <param name="dieType">Type of die, which defaults to six-sided.</param>
    /// <param name="capacity">Number of results to pre-generate and buffer.</param>
    /// <param name="roller">Custom random number generator instance, if specific seed is required.</param>
    /// <param name="cancellationToken">Overall task cancellation handle, in case it needs to be managed externally.</param>
    /// <exception cref="ArgumentOutOfRangeException">Capacity cannot be zero or less.</exception>
    public DiceChannel(DiceType dieType = DiceType.D6,
                       int capacity = 500,
                       IDiceRoller? roller = null,
                       CancellationToken cancellationToken = default)
    {
        // A zero capacity is rejected here rather than left to the channel options.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(capacity);
        DieType = dieType;
        Capacity = capacity;
        _roller = roller ?? new DiceRoller();
        _channel = Channel.CreateBounded<int>(new BoundedChannelOptions(capacity)
        {
            SingleWriter = true,   // only the background task writes
            SingleReader = false,  // allow multiple callers to read concurrently
            FullMode = BoundedChannelFullMode.Wait // backpressure: block producer when full
        });
        // Linked so that either the caller's token or Stop cancels the filler.
        _cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // Filling starts immediately, so values are produced even before anyone reads. The token is
        // left out of Task.Run, so a cancel before the start still completes the writer.
        _fillTask = Task.Run(() => FillChannelAsync(_cts.Token));
    }

    /// <summary>
    /// Gets the type of die that the channel is using for rolls.
    /// </summary>
    public DiceType DieType { get; }
    /// <summary>
    /// Gets the number of pre-rolled values that are buffered.
    /// </summary>
    public int Capacity { get; }
    /// <summary>
    /// Gets a value indicating whether the pre-roll channel is still relevant or is no longer being updated.
    /// </summary>
    public bool IsRunning => !_fillTask.IsCompleted;

    private bool _disposed;

    /// <inheritdoc/>
    public ChannelReader<int> Reader => _channel.Reader;

    /// <summary>
    /// Asynchronously reads a pre-rolled value from the channel.
    /// </summary>
    /// <param name="cancellationToken">Operation specific cancellation handle.</param>
    /// <returns>The next oldest pre-rolled number.</returns>
    public ValueTask<int> ReadAsync(CancellationToken cancellationToken = default)
    {
        // Only reading through this method is guarded after disposal; the exposed Reader stays
        // usable.
        ObjectDisposedException.ThrowIf(_disposed, this);
        return _channel.Reader.ReadAsync(cancellationToken);
    }

    /// <summary>
    /// Try to read a pre-rolled result from the channel.
    /// </summary>
    /// <param name="roll">The resulting value, if it was retrieved.</param>
    /// <returns>A boolean for whether the operation was successful.</returns>
    public bool TryRead(out int roll)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        return _channel.Reader.TryRead(out roll);
    }

    /// <summary>
    /// Stops the background filling task early if no longer needed. Remaining pre-rolls
    /// can still be read.
    /// </summary>
    public void Stop()
    {
        // Makes Stop idempotent, so Dispose after an explicit Stop does not cancel twice.
        if (_cts.IsCancellationRequested)
        {
            return;
        }
        _cts.Cancel();
        // Completing the writer lets readers drain the buffered rolls and then see the end,
        // instead of waiting forever.
        _channel.Writer.TryComplete();
    }

    /// <summary>
    /// Release resources.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        // Set before stopping so a second Dispose or DisposeAsync returns at once.
        _disposed = true;
        Stop();
        // The fill task is not awaited here, so it may still be unwinding when the token source is
        // disposed.
        _cts.Dispose();
    }

    /// <summary>
    /// Release resources asynchronously (waits for background tasks).
    /// </summary>
    /// <returns>ValueTask to await.</returns>
    public async ValueTask DisposeAsync()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        Stop();
        try
        {
            // Waits for the producer to finish before the token source is released.
            await _fillTask.ConfigureAwait(false);
        }
        catch (OperationCanceledException) { /* expected */ }
        _cts.Dispose();
    }

    private async Task FillChannelAsync(CancellationToken cancellationToken)
    {
        try
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                int roll = _roller.RollOnce(DieType);
                // Blocks while the channel is full, so at most Capacity rolls are ever buffered
                // ahead of readers.
                await _channel.Writer.WriteAsync(roll, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            // Graceful shutdown — expected when consumer stops the stream
        }
        catch (Exception ex)
        {
            // A roller failure is passed on through the channel, so readers see the exception
            // instead of a silent end.
            _channel.Writer.TryComplete(ex);
            return;
        }

        // Also reached after cancellation; TryComplete returns false if Stop already completed the
        // writer.
        _channel.Writer.TryComplete();
    }
}
