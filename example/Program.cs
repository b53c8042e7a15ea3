using System;
using UnityEngine;

public static class Program
{
    // Settings and the high score are kept in the working folder.
    public static void Main()
    {
        PlayerPrefs.UseFile("playerprefs.txt");
        var game = new Game();
        Console.WriteLine(game.Status());
        string line;
        while ((line = Console.ReadLine()) != null && game.Run(line))
        {
        }
    }
}
