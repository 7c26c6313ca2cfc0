/*
 * Registers the dice services in a Microsoft dependency injection container. AddGalvazaDice adds
 * the untyped IDiceRoller and one typed roller per die size, all with the caller's lifetime. Each
 * typed roller is built by a factory that asks the provider for IDiceRoller, so that registration
 * has to exist. AddGalvazaRpgDice calls AddGalvazaDice first, then adds the RPG roller and
 * systems. Every method uses Add rather than TryAdd, so calling one twice stacks duplicate
 * descriptors; a single resolve then returns the last one.
 */
using Galvaza.Shared.Dice.Rpg;
using Galvaza.Shared.Dice.Types;
using Microsoft.Extensions.DependencyInjection;

namespace Galvaza.Shared.Dice.DependencyInjection;

/// <summary>Dependency injection registration methods for the dice services.</summary>
public static class DiceServiceCollectionExtensions
{
    /// <summary>
    /// Registers <see cref="IDiceRoller"/> and all typed <see cref="IDiceRoller{TDice}"/> implementations.
    /// </summary>
    public static IServiceCollection AddGalvazaDice(
        this IServiceCollection services,
        ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        ArgumentNullException.ThrowIfNull(services);
        services.Add(new ServiceDescriptor(typeof(IDiceRoller), typeof(DiceRoller), lifetime));
        // Each call pairs a marker type with its DiceType by hand. The size handed to
        // TypedDiceRoller comes from the DiceType argument, not from TDice.
        AddTypedDiceRoller<D2>(services, DiceType.D2, lifetime);
        AddTypedDiceRoller<D3>(services, DiceType.D3, lifetime);
        AddTypedDiceRoller<D4>(services, DiceType.D4, lifetime);
        AddTypedDiceRoller<D6>(services, DiceType.D6, lifetime);
        AddTypedDiceRoller<D8>(services, DiceType.D8, lifetime);
        AddTypedDiceRoller<D10>(services, DiceType.D10, lifetime);
        AddTypedDiceRoller<D12>(services, DiceType.D12, lifetime);
        AddTypedDiceRoller<D20>(services, DiceType.D20, lifetime);
        AddTypedDiceRoller<D100>(services, DiceType.D100, lifetime);
        return services;
    }

    public static IServiceCollection AddTypedDiceRoller<TDice>(
        this IServiceCollection services,
        DiceType dieType,
        ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        ArgumentNullException.ThrowIfNull(services);
        // The factory resolves IDiceRoller from the same provider each time it builds an instance.
        // GetService returns null rather than throwing when IDiceRoller is not registered, so
        // calling this method alone relies on the caller registering it.
        services.Add(new ServiceDescriptor(typeof(IDiceRoller<TDice>),
            sp => new TypedDiceRoller<TDice>(dieType, sp.GetService<IDiceRoller>()), lifetime));
        return services;
    }

    /// <summary>Registers a <see cref="DiceChannel"/> for a specific die type.</summary>
    public static IServiceCollection AddDiceChannel(
        this IServiceCollection services,
        DiceType dieType = DiceType.D6,
        int capacity = 500)
    {
        ArgumentNullException.ThrowIfNull(services);
        // This is always a singleton whatever lifetime other registrations use. Because the
        // container created the instance, it disposes it when the root provider is disposed.
        services.AddSingleton<IDiceChannel>(sp =>
        {
            var roller = sp.GetService<IDiceRoller>();
            // default(CancellationToken) can never be canceled, so no token ties this channel to
            // the host's shutdown.
            return new DiceChannel(dieType, capacity, roller, default(CancellationToken));
        });
        return services;
    }

    /// <summary>Registers all RPG dice systems and <see cref="IRpgDiceRoller"/>.</summary>
    public static IServiceCollection AddGalvazaRpgDice(
        this IServiceCollection services,
        ServiceLifetime lifetime = ServiceLifetime.Singleton)
    {
        ArgumentNullException.ThrowIfNull(services);
        // The base dice are registered with the same lifetime before the RPG types.
        AddGalvazaDice(services, lifetime);
        services.Add(new ServiceDescriptor(typeof(IRpgDiceRoller), typeof(RpgDiceRoller), lifetime));
        // Systems are registered as their concrete classes, so consumers must request them by
        // class, not through an interface.
        services.Add(new ServiceDescriptor(typeof(D20System),              typeof(D20System),              lifetime));
        services.Add(new ServiceDescriptor(typeof(FateSystem),             typeof(FateSystem),             lifetime));
        services.Add(new ServiceDescriptor(typeof(WorldOfDarknessSystem),  typeof(WorldOfDarknessSystem),  lifetime));
        services.Add(new ServiceDescriptor(typeof(PercentileSystem),       typeof(PercentileSystem),       lifetime));
        services.Add(new ServiceDescriptor(typeof(PbtaSystem),             typeof(PbtaSystem),             lifetime));
        services.Add(new ServiceDescriptor(typeof(GurpsSystem),            typeof(GurpsSystem),            lifetime));
        return services;
    }
}
