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
        Host.LoadScene(args.Length == 1 && args[0] == "Space" ? 1 : 0);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ? Status() : Usage);
        }
    }

    private static bool Run(string[] words)
    {
        float x = 0;
        float y = 0;
        bool oneNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        bool twoNumbers = words.Length == 3
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);

        switch (words.Length > 0 ? words[0] : "")
        {
            case "move" when twoNumbers:
                Host.Move(new Vector2(x, y));
                return true;
            case "mouse" when twoNumbers:
                Host.MoveMouse(new Vector2(x, y));
                return true;
            case "wait" when oneNumber:
                Host.Play(x);
                return true;
            case "click" when words.Length == 1:
                Host.Click();
                Host.Frame();
                return true;
            case "space" when words.Length == 1:
                Host.Press(KeyCode.Space);
                Host.Frame();
                return true;
            case "restart" when words.Length == 1:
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
