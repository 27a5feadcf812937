// Starts the game in the console host: scene 0, then typed commands from standard input.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Console.WriteLine("commands: click <object> <method> [arg] | type <object> <text> | type <slider> <value> | key <KeyCode> | axis <name> <value> | wait <seconds> | look | quit");
        Host.Start(0);
        Host.Run(Console.In);
    }
}
