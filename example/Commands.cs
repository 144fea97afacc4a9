/*
 * Drives the stepped player loop from text. Start registers the two scene builders once and queues
 * scene 0. Do turns one command into input set between frames of 1/30 s, then answers with
 * Screen's one-line summary or with a refusal. Start has to come first, because Screen names the
 * loaded scene from Player's registered list. Each input change is made before the frame that
 * should see it, and Player clears the pressed states at the end of that frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: registers the scenes, runs the frames and hands the player's typed input on,
/// then tells in one line what the screen shows.
/// </summary>
public static class Commands
{
    public const float Frame = 1f / 30;
    public const string Help = "commands: wait SECONDS | button NAME | click X Y | drag DX DY | key space";

    /// <summary>
    /// Looked up again on each call, so the handlers reach the canvas of the Main scene built last.
    /// </summary>
    static CanvasScript Canvas => Scenes.canvas.GetComponent<CanvasScript>();

    // What each button of the scene calls.
    static readonly Dictionary<string, Action<GameObject>> buttons = new Dictionary<string, Action<GameObject>>
    {
        ["Play"] = b => Canvas.StartGame(),
        ["Infinity"] = b => Canvas.Infinity(),
        ["Credits"] = b => Canvas.Credits(),
        ["Quit"] = b => Canvas.Quit(),
        ["Back"] = b => Canvas.Back(),
        ["Reload"] = b => Canvas.Reload(),
        ["Earthquake"] = b => b.GetComponent<UIManager>().ButtonPressed("Earthquake"),
    };

    static bool registered;

    public static void Start()
    {
        // Player's scene list is never cleared, so a repeated Start must not add Loading and Main
        // again; they stay at indexes 0 and 1.
        if (!registered)
        {
            Player.AddScene("Loading", Scenes.LoadingScene);
            Player.AddScene("Main", Scenes.MainScene);
            registered = true;
        }
        Player.quit = false;
        // This only queues scene 0; the frame that Run steps builds it at its end, so its scripts
        // get Start a frame later.
        Application.LoadLevel(0);
        Run(1);
    }

    public static string Do(string line)
    {
        // A blank line leaves no words, so the switch gets null and answers with Help, as does any
        // command whose guard fails.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                // For example, wait 1 runs 30 frames, wait 0.05 gives 1.5 and so rounds to 2, and
                // a negative time runs none.
                Run((int)Math.Round(seconds / Frame));
                break;
            case "button" when words.Length == 2:
                string refused = Button(words[1]);
                if (refused != null)
                {
                    return refused;
                }
                break;
            case "click" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
                Input.mousePosition = new Vector3(x, y, 0);
                Input.SetMouseButton(0, true);
                Run(1);
                Input.SetMouseButton(0, false);
                Run(1);
                break;
            case "drag" when words.Length == 3 && float.TryParse(words[1], out float dx) && float.TryParse(words[2], out float dy):
                // At most 10 pixels a frame, as a hand moves the mouse.
                int steps = (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 10);
                Input.SetMouseButton(1, true);
                Run(1);
                // For example, drag 25 -4 takes 3 steps of about 8.3 and -1.3 pixels, starting
                // from wherever the mouse last was; drag 0 0 takes none.
                for (int i = 0; i < steps; i++)
                {
                    Input.mousePosition += new Vector3(dx / steps, dy / steps, 0);
                    Run(1);
                }
                Input.SetMouseButton(1, false);
                Run(1);
                break;
            case "key" when words.Length == 2 && words[1] == "space":
                Input.PressKey(KeyCode.Space);
                Run(1);
                break;
            default:
                return Help;
        }
        return Screen();
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Player.quit; i++)
        {
            Player.Step(Frame);
        }
    }

    // Clicks a button of the panel that shows.
    static string Button(string name)
    {
        GameObject button = null;
        // A destroyed canvas compares equal to null, so nothing is found outside Main; names
        // missing from the table are refused even if such a child exists.
        if (Scenes.canvas != null && buttons.ContainsKey(name))
        {
            button = Children(Scenes.canvas).Where(p => p.activeSelf).SelectMany(Children).FirstOrDefault(b => b.name == name);
        }
        if (button == null)
        {
            return "no button " + name + " on the panel that shows";
        }
        // As the engine does, a script's error is logged and the game goes on.
        try
        {
            buttons[name](button);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        // The click's frame, and the next, where a scene that it loaded starts.
        Run(2);
        return null;
    }

    static IEnumerable<GameObject> Children(GameObject obj) => Enumerable.Range(0, obj.transform.childCount).Select(i => obj.transform.GetChild(i).gameObject);

    public static string Screen()
    {
        var parts = new List<string> { "scene " + Application.loadedLevelName };
        if (Scenes.canvas != null)
        {
            string panels = string.Join(", ", Children(Scenes.canvas).Where(p => p.activeSelf).Select(p => p.name));
            parts.Add("panel " + (panels == "" ? "none" : panels));
            parts.Add("\"" + Scenes.population.text + "\"");
            parts.Add("end \"" + Scenes.endText.text + "\"");
            // Tag and type lookups count only objects active in the hierarchy, so the templates
            // under the inactive prefab holder are left out.
            parts.Add(string.Join(" ", new[] { "Human", "Building", "Cthulhu", "UFO", "Gaz" }.Select(t => t + " " + GameObject.FindGameObjectsWithTag(t).Length))
                + " waves " + UnityEngine.Object.FindObjectsOfType<EarthquakeDestruction>().Length);
            parts.Add("camera " + Scenes.pivot.transform.eulerAngles + " at " + Scenes.pivot.transform.position);
            parts.Add("earth " + Scenes.earthModel.GetComponent<Renderer>().sharedMaterial.color);
        }
        parts.Add("playing: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.gameObject.name)));
        return string.Join(" | ", parts);
    }
}
