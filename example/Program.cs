using System;
using UnityEngine;

// Starts the loading screen, then plays one typed command a line and prints what the screen shows.
Commands.Start();
string line;
while (!Player.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(Commands.Do(line));
}
