using System;
using UnityEngine;

/// <summary>
/// The Unity player's part: the scene "main" is one object with Main, the first scene one object
/// with Preloader; then frames of 1/60 s. The game logs through Debug to the console.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;

        EngineLoop.RegisterScene("main", () => new GameObject("Main").AddComponent<global::Main>());
        new GameObject("Preloader").AddComponent<Preloader>();

        for (int i = 0; i < frames; i++)
        {
            EngineLoop.RunFrame(1f / 60);
        }

        Console.WriteLine("Ran " + frames + " frames.");
    }
}
