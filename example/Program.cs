/*
 * Builds a service container, resolves the RPG roller and prints one roll per argument notation,
 * using 4d6kh3+2 when none is given; an ArgumentException prints its message instead.
 */
using Galvaza.Shared.Dice.DependencyInjection;
using Galvaza.Shared.Dice.Rpg;
using Microsoft.Extensions.DependencyInjection;

using var provider = new ServiceCollection().AddGalvazaRpgDice().BuildServiceProvider();
var roller = provider.GetRequiredService<IRpgDiceRoller>();

foreach (var notation in args.Length > 0 ? args : ["4d6kh3+2"])
{
    try
    {
        Console.WriteLine(roller.Roll(notation));
    }
    catch (ArgumentException ex)
    {
        Console.WriteLine(ex.Message);
    }
}
