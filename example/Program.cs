using System;
using UnityEngine;

// Reads the player's commands from standard input, one a line, until quit or the end of input
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = Host.Run(line);
            if (output != "") Console.WriteLine(output.TrimEnd('\n'));
            if (Engine.QuitRequested) Console.WriteLine("Application quit");
        }
    }
}
