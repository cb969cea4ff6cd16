// The start: loads the scene and runs typed commands, one a line, until the input ends, `quit`,
// or the game quits.
using System;

public static class Program
{
    public static void Main()
    {
        Scene.Load();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line.Trim()))
        {
        }
    }
}
