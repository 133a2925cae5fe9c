using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads a scene and plays it from typed commands, one a line.
/// </summary>
public static class Program
{
    private const string Usage = "usage: move X Y | click | space | mouse X Y | wait S | restart";

    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.MoveMouse(new Vector2(Screen.width / 2f, Screen.height / 2f));
        Host.LoadScene(args.Length == 1 && args[0] == "Space" ? 1 : 0);
        Host.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ? Status() : Usage);
        }
    }

    private static bool Run(string[] words)
    {
        if (words.Length == 0)
        {
            return false;
        }
        float[] numbers = new float[words.Length - 1];
        for (int i = 1; i < words.Length; i++)
        {
            if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]))
            {
                return false;
            }
        }

        switch (words[0] + " " + numbers.Length)
        {
            case "move 2":
                Host.Move(new Vector2(numbers[0], numbers[1]));
                return true;
            case "mouse 2":
                Host.MoveMouse(new Vector2(numbers[0], numbers[1]));
                return true;
            case "wait 1":
                Host.Play(numbers[0]);
                return true;
            case "click 0":
                Host.Click();
                Host.Frame();
                return true;
            case "space 0":
                Host.Press(KeyCode.Space);
                Host.Frame();
                return true;
            case "restart 0":
                restart deathScreen = UnityEngine.Object.FindObjectOfType<restart>();
                if (deathScreen == null)
                {
                    Console.WriteLine("restart: the death screen is not showing");
                    return true;
                }
                deathScreen.RestartGame();
                // The reload comes at the end of this frame; the next one starts the fresh scene.
                Host.Frame();
                Host.Frame();
                return true;
            default:
                return false;
        }
    }

    private static string Status()
    {
        Scene scene = SceneManager.GetActiveScene();
        string status = $"t={Time.time:0.00} {scene.name}";
        if (scene.buildIndex == 1)
        {
            GameObject ship = GameObject.FindGameObjectWithTag("Space_Ship");
            return status + $" ship {(ship ? ((Vector2)ship.transform.position).ToString() : "destroyed")}"
                + $" obstacles {Count("Obstacle")} black holes {Count("BlackHole")}";
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        CharacterBehaviour behaviour = player.GetComponent<CharacterBehaviour>();
        UIManager ui = UnityEngine.Object.FindObjectOfType<UIManager>();
        StageManager stages = UnityEngine.Object.FindObjectOfType<StageManager>();
        return status + $" player {(Vector2)player.transform.position} health {player.GetComponent<CharacterHealth>().currentHealth:0}"
            + $" object1 {behaviour._object1Count} mode {(behaviour._soldier_type_flame.activeSelf ? "flame" : "bullet")}"
            + $" hud {ui.characterHealthFillImage.fillAmount:0.00}/{ui.characterPointsFillImage.fillAmount:0.00}"
            + $" stage \"{stages.enemyCountText.text}\" enemies {Count("Enemy")}";
    }

    private static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
}
