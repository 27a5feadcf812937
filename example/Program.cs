// Starts the game in the console host: scene 0, then typed commands from standard input.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Console.WriteLine("commands: click <object> <method> [arg] | type <object> <text> | key <KeyCode> | wait <seconds> | look | quit");
        Host.Start(0);
        Host.Run(Console.In);
    }
}
