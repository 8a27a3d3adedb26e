// The example program: the game on standard input and output
using System;

Game.Start(Console.Out);
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith("#")) continue;
    Game.Run(line);
}
