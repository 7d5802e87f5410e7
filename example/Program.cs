// The host's part: registers the scenes, loads the main menu, then runs the loop from commands read on standard input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.MainMenu);
        Engine.RunFrame();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#", StringComparison.Ordinal))
            {
                continue;
            }
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Bad arguments: " + line);
            }
        }
        return 0;
    }

    /// <summary>One command; new commands (key, click, ui, show, ...) are added as cases here.</summary>
    private static void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                Engine.RunFrames(w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1);
                break;
            case "wait":
                Engine.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "tree":
                PrintTree();
                break;
            case "cell":
            case "rcell":
                // A click on the centre of grid cell (X, Y) through the camera; "shift" holds Shift for it.
                bool shift = w.Length > 3 && w[3] == "shift";
                Input.HoldKey(KeyCode.LeftShift, shift);
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(int.Parse(w[1], CultureInfo.InvariantCulture), 0, int.Parse(w[2], CultureInfo.InvariantCulture))));
                Input.ClickMouse(w[0] == "cell" ? 0 : 1);
                Engine.RunFrame();
                Input.HoldKey(KeyCode.LeftShift, false);
                break;
            default:
                Console.WriteLine("Unknown command: " + string.Join(" ", w));
                break;
        }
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
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        if (!t.gameObject.activeSelf)
        {
            sb.Append(" (inactive)");
        }
        sb.Append(" [");
        Component[] components = t.GetComponents<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            sb.Append(i > 0 ? ", " : string.Empty).Append(components[i].GetType().Name);
        }
        Console.WriteLine(sb.Append(']'));
        foreach (Transform child in t)
        {
            PrintObject(child, depth + 1);
        }
    }
}
