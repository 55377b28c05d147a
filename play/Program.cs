using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs its first frame, then reads commands from standard input.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Host.SceneBuilder = Scene.Build;
        Host.LoadScene();
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Commands.Execute(line, Console.Out))
            {
                break;
            }
        }
        return 0;
    }
}
