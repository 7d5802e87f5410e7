// The host's part: registers the scenes, loads the main menu, then runs the loop from commands read on standard input.
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the game without a window: Main builds the scenes, then each line of standard input
/// becomes one command for Run, and every command that changes input runs at least one engine frame
/// so the game sees the change.
/// </summary>
public static class Program
{
    public static int Main()
    {
        // Seeded like the tests, so a session repeats.
        UnityEngine.Random.InitState(0);
        // Scenes must be registered before any LoadScene, since loading a scene name runs the
        // builder registered under it.
        Scenes.Register();
        SceneManager.LoadScene(VelmeLio.Game.MainMenuScene);
        // One frame lets the main menu's components start before the first command is read.
        Engine.RunFrame();
        string line;
        // The loop ends at the end of input or once the game asks to quit; a quit during a command
        // stops the loop before the next line is read.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps between repeated spaces, so a blank line gives zero words.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped as comments.
            if (words.Length == 0 || words[0].StartsWith("#", StringComparison.Ordinal))
            {
                continue;
            }
            // Only parse failures and missing arguments are caught; "wait" with no number, for
            // example, fails when it reads w[1]. Any other exception leaves Main.
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Bad arguments: " + line);
            }
        }
        if (Application.QuitRequested)
        {
            Console.WriteLine("The game quit.");
        }
        // The exit code is 0 both after the end of input and after a quit.
        return 0;
    }

    /// <summary>One command (README lists them).</summary>
    private static void Run(string[] w)
    {
        // Command names match case-sensitively, while key names in "key" are matched ignoring
        // case.
        switch (w[0])
        {
            case "frames":
                // Without a count, "frames" runs exactly one frame.
                Engine.RunFrames(w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1);
                break;
            case "wait":
                // Invariant culture means the decimal separator is always '.', as in "wait 0.5".
                Engine.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "tree":
                PrintTree();
                break;
            case "show":
                Show();
                break;
            case "key":
                // Key names match KeyCode members ignoring case, so "space" gives KeyCode.Space.
                if (!Enum.TryParse(w[1], true, out KeyCode key))
                {
                    Console.WriteLine("Unknown key: " + w[1]);
                    break;
                }
                Input.PressKey(key);
                Engine.RunFrame();
                break;
            case "click":
            case "rclick":
                // These are screen coordinates; button 0 is the left mouse button and 1 is the
                // right.
                Click(new Vector3(Number(w[1]), Number(w[2]), 0f), w[0] == "click" ? 0 : 1);
                break;
            case "cell":
            case "rcell":
                // "shift" after the cell holds Shift during the click.
                Input.HoldKey(KeyCode.LeftShift, w.Length > 3 && w[3] == "shift");
                // "cell X Y" clicks world point (X, 0, Y), so the command's Y becomes world Z on
                // the ground plane; "cell 3 4 shift" clicks (3, 0, 4) with Shift held.
                ClickWorld(new Vector3(Number(w[1]), 0f, Number(w[2])), w[0] == "cell" ? 0 : 1);
                // Shift is released after the click's frame, so it does not carry into later
                // commands.
                Input.HoldKey(KeyCode.LeftShift, false);
                break;
            case "map":
                // Unlike "cell", "map X Y" uses the world X–Y plane at z 0.
                ClickWorld(new Vector3(Number(w[1]), Number(w[2]), 0f), 0);
                break;
            case "ui":
                // The remaining words are joined so a name can contain spaces, and quotes are
                // trimmed from both ends: ui "New Game" looks up New Game.
                ClickUI(string.Join(" ", w, 1, w.Length - 1).Trim('"'));
                break;
            case "over":
                // The mouse moves onto the centre of grid cell (X, Y), without a click.
                if (Camera.main == null)
                {
                    Console.WriteLine("No camera");
                    break;
                }
                // The screen depth is dropped, so only the x and y of the screen point are used.
                Vector3 over = Camera.main.WorldToScreenPoint(new Vector3(Number(w[1]), 0f, Number(w[2])));
                Input.SetMousePosition(new Vector3(over.x, over.y, 0f));
                Engine.RunFrame();
                break;
            case "scene":
                SceneManager.LoadScene(w[1]);
                Engine.RunFrame();
                break;
            case "enter":
                // The pointer enters the UI object and stays on it.
                EventSystem.Enter(EventSystem.FindByName(string.Join(" ", w, 1, w.Length - 1).Trim('"')));
                Engine.RunFrame();
                break;
            default:
                Console.WriteLine("Unknown command: " + string.Join(" ", w));
                break;
        }
    }

    private static float Number(string s)
    {
        // A malformed number throws FormatException, which Main reports as bad arguments.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>A mouse click at a screen point, read by the game through Input in the next frame.</summary>
    private static void Click(Vector3 screenPoint, int button)
    {
        // The position is set before the click, so the click's frame reads the new position.
        Input.SetMousePosition(screenPoint);
        Input.ClickMouse(button);
        Engine.RunFrame();
    }

    private static void ClickWorld(Vector3 worldPoint, int button)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            Console.WriteLine("No camera");
            return;
        }
        // WorldToScreenPoint's z is the depth from the camera; it is discarded so Click gets a
        // plain screen point.
        Vector3 p = cam.WorldToScreenPoint(worldPoint);
        Click(new Vector3(p.x, p.y, 0f), button);
    }

    /// <summary>The pointer enters the UI object of that name (or showing that text), clicks and leaves it.</summary>
    private static void ClickUI(string name)
    {
        GameObject go = EventSystem.FindByName(name);
        if (go == null)
        {
            Console.WriteLine("No UI object: " + name);
            return;
        }
        // The pointer counts as on the object only around the click: Enter, Click, Exit, then one
        // frame.
        EventSystem.Enter(go);
        if (!EventSystem.Click(go))
        {
            Console.WriteLine("Nothing takes the click: " + name);
        }
        // Exit still runs when nothing took the click, so the pointer never stays on the object.
        EventSystem.Exit(go);
        Engine.RunFrame();
    }

    /// <summary>The text of every active text component in view, in hierarchy order.</summary>
    private static void Show()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            ShowTexts(SceneManager.GetSceneAt(i));
        }
        // The DontDestroyOnLoad scene is read separately after the loaded scenes.
        ShowTexts(SceneManager.dontDestroyOnLoadScene);
    }

    private static void ShowTexts(Scene scene)
    {
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>())
            {
                // Parsed text has its rich-text tags removed; text that is only whitespace trims
                // to empty and is skipped.
                string s = text.GetParsedText().Trim();
                if (s.Length > 0 && text.enabled && !Hidden(text.transform))
                {
                    Console.WriteLine(s);
                }
            }
        }
    }

    /// <summary>Under a see-through CanvasGroup or a switched-off Canvas.</summary>
    private static bool Hidden(Transform t)
    {
        // The walk goes from the text up to the root; any hiding ancestor hides it.
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            Canvas canvas = t.GetComponent<Canvas>();
            // A disabled CanvasGroup does not hide anything, even at alpha 0.
            if ((group != null && group.enabled && group.alpha <= 0f) || (canvas != null && !canvas.enabled))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Every loaded scene and DontDestroyOnLoad, indented, with active state and component types.</summary>
    private static void PrintTree()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            PrintScene(SceneManager.GetSceneAt(i));
        }
        PrintScene(SceneManager.dontDestroyOnLoadScene);
    }

    private static void PrintScene(Scene scene)
    {
        Console.WriteLine("scene " + scene.name + (scene == SceneManager.GetActiveScene() ? " (active)" : string.Empty));
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            PrintObject(root.transform, 1);
        }
    }

    private static void PrintObject(Transform t, int depth)
    {
        // Indent is two spaces per level; root objects start at depth 1, under their "scene" line.
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        if (!t.gameObject.activeSelf)
        {
            sb.Append(" (inactive)");
        }
        sb.Append(" [");
        // The Transform is among the components, so the bracket list is never empty, e.g. "  Level
        // [Transform, LevelLoader, SceneSetup]".
        Component[] components = t.GetComponents<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            sb.Append(i > 0 ? ", " : string.Empty).Append(components[i].GetType().Name);
        }
        Console.WriteLine(sb.Append(']'));
        // Enumerating a Transform yields its direct children; inactive children are printed as
        // well, marked inactive.
        foreach (Transform child in t)
        {
            PrintObject(child, depth + 1);
        }
    }
}
