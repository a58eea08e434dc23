using System;

/// <summary>
/// Starts the game: loads the splash scene, then plays typed (or piped) commands until quit or the
/// end of the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameHost.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!GameHost.Execute(line, Console.Out)) break;
        }
    }
}
