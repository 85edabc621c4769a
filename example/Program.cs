/*
 * Runs the game from a script of text events. After loading the menu, it reads standard input one
 * line at a time and applies each known event as input, a preference, a tap, a level load or
 * elapsed time. It then prints the line with a one-line summary of the loaded level. Blank lines
 * and lines starting with # are skipped, and an unknown event is reported with no summary.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part under the engine stand-in: starts the game at level 0, takes the
/// device's events from standard input, one a line, and prints what the screen shows after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Makes float.Parse and the 0.00 formats use a dot, so a tilt of 0.5 reads and prints the
        // same on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Load(0);
        Console.WriteLine("start | " + Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            switch (words[0])
            {
                case "level": Scenes.Load(int.Parse(words[1])); break;
                case "pref":
                    // The purchase flag is the store's to set, not the device's.
                    if (words[1] == "isPaidUser") { Console.WriteLine("pref: isPaidUser is not set here"); continue; }
                    PlayerPrefs.SetInt(words[1], int.Parse(words[2]));
                    break;
                case "tilt": Input.acceleration = new Vector3(float.Parse(words[1]), 0, 0); break;
                case "pedal": PlayerInput.instance.buttonDirection = int.Parse(words[1]); break;
                case "press": Scenes.Press(words[1]); break;
                // Only wait and level run frames; the other events take effect between frames.
                case "wait": EngineLoop.Run(float.Parse(words[1])); break;
                default: Console.WriteLine("unknown event: " + line); continue;
            }
            Console.WriteLine(line + " | " + Show());
        }
    }

    static string Show()
    {
        if (Application.loadedLevel == 0)
        {
            string buttons = string.Join(", ", new[] { "Speed", "Handling", "Braking" }.Select(name =>
            {
                GameObject button = GameObject.Find(name);
                // Each button is shown by its Price child's label text, with (off) added when its
                // UIButton is disabled.
                return name + " " + button.transform.FindChild("Price").GetComponent<UILabel>().text + (button.GetComponent<UIButton>().isEnabled ? "" : " (off)");
            }));
            string panels = string.Join(" ", new[] { "CarList", "CarStats", "NotEnoughCash" }.Where(name => GameObject.Find(name) != null));
            return "gold " + GlobalPreferences.gold + " | " + buttons + " | panels: " + panels;
        }
        GameManager game = GameManager.instance;
        CarBehaviour car = game.playerCarBehaviour;
        // Found by type rather than held, so a null result prints gone once no police car is left
        // in the scene.
        PoliceBehaviour police = (PoliceBehaviour)UnityEngine.Object.FindObjectOfType(typeof(PoliceBehaviour));
        return string.Format("speed {0:0.00} x {1:0.00} z {2:0.0} | score {3:0} distance {4:0} | HUD {5} {6} {7} | _AR {8:0.00} | police {9} | died {10}",
            car.speed, car.transform.position.x, car.transform.position.z, game.score, game.distanceTravelled,
            Label(HUD.instance.oppositeDirectionGizmo.gameObject), Label(HUD.instance.currentBonusGizmo.gameObject), HUD.instance.bonusPopupLabel.text,
            car.chassis.material.GetFloat("_AR"), police == null ? "gone" : police.transform.position.z.ToString("0.0"), game.playerDied);
    }

    static string Label(GameObject gizmo)
    {
        // HUD gizmos are hidden by deactivation, so an inactive one prints - whatever text its
        // label still keeps.
        return gizmo.activeSelf ? gizmo.GetComponent<UILabel>().text : "-";
    }
}
