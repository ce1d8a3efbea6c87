// The host's part, which Unity plays for the game: it loads the scenes and runs a frame for each typed command.
using System;
using UnityEngine;

Host.Start("MainMenu");
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    // Bad commands print their message and the loop goes on; other exceptions end it.
    try { Host.Do(line); }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine(e.Message); }
}
