// The start: a console program that does the engine's part. It loads the club, reads one command a
// line and prints what the screen shows after each; it ends on q, at the end of input, or when the
// game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Club.Register();
        Host.Load("Club");
        Console.WriteLine(Club.Help);
        Console.WriteLine(Club.Screen());
        for (string line; !Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "q";)
        {
            Console.WriteLine(Club.Command(line.Trim()));
        }
    }
}
