// The example program: the game on standard input and output
using System;
using System.IO;

// Unity keeps PlayerPrefs between runs: here in the user's config folder
UnityEngine.PlayerPrefs.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "TheLady", "PlayerPrefs.json");
Game.Start(Console.Out);
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith("#")) continue;
    Game.Run(line);
}
