// The start: builds and loads the scene, then runs the frame loop on the player's commands
// from standard input, until the end of input or Application.Quit.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Load(Scene.Build);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Player.Run(line);
        }
    }
}
