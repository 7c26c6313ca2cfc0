using System.Threading.Channels;
using Galvaza.Shared.Dice.Types;

namespace Galvaza.Shared.Dice;

/// <summary>
/// Producer/consumer bridge that exposes dice rolls through a <see cref="Channel{T}"/>.
/// </summary>
public interface IDiceChannel : IAsyncDisposable, IDisposable
{
    DiceType DieType { get; }
    int Capacity { get; }
    bool IsRunning { get; }
    /// <summary>
    /// Consumers may read here directly or through ReadAsync and TryRead.
    /// </summary>
    ChannelReader<int> Reader { get; }
    ValueTask<int> ReadAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns false instead of waiting when no roll is buffered.
    /// </summary>
    bool TryRead(out int roll);
    void Stop();
}
