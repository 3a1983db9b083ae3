using System;

/// <summary>
/// Starts the game as the engine would: loads the GamePlay scene at level 1 (the main menu's
/// default), then reads one command a line and prints the scene's status after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Commands: " + GamePlayScene.Commands);
        Console.WriteLine(GamePlayScene.Execute("level 1"));
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(GamePlayScene.Execute(line));
    }
}
