using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's state is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a one-scene world from the example's parts and plays it.
/// </summary>
internal static class World
{
    public static void Build(Action build)
    {
        Host.SetScenes(("Test", build));
        Host.LoadScene(0);
    }

    /// <summary>
    /// What the scripts log while play runs.
    /// </summary>
    public static string Log(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
