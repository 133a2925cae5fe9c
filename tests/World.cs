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

internal static class Parts
{
    public static GameObject Bullet() => Scenes.Projectile<BulletBehavior>("Bullet", "_particleEffectPrefab", Scenes.Effect());

    public static StageManager Stages(GameObject objectToActivate, params StageManager.Stage[] stages)
    {
        return Scenes.Add<StageManager>(Scenes.Make("StageManager", Vector2.zero),
            ("stages", new System.Collections.Generic.List<StageManager.Stage>(stages)),
            ("objectToActivate", objectToActivate),
            ("enemyCountText", Scenes.Make("Text", Vector2.zero).AddComponent<TMPro.TMP_Text>()));
    }

    public static StageManager.Stage Stage(StageManager.StageID id, int quota, GameObject stageObject = null, params GameObject[] hidden)
    {
        return new StageManager.Stage
        {
            stageID = id,
            enemiesToKillToAdvance = quota,
            objectsToDestroyOnStageComplete = new System.Collections.Generic.List<GameObject>(),
            stageObject = stageObject,
            objectsToDeactivateTemporarily = new System.Collections.Generic.List<GameObject>(hidden)
        };
    }
}
