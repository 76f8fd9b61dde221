/*
 * Drives the level from standard input. Main builds the level and runs one frame, then reads one
 * command per line, sets the matching Input state and runs one frame after it. Frame is the only
 * place a requested scene load or quit is acted on, so both take effect between commands. Show
 * prints the camera, every active object with its angle, colour and text, and each audio source on
 * an active object.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the level: frames of 1/60 s, one typed command a line on standard
/// input, each followed by a frame, and the screen printed as text.
/// </summary>
public static class Program
{
    const float FrameTime = 1.0f / 60.0f;

    public static void Main()
    {
        // With the invariant culture, float.Parse reads "1.5" and ToString writes a dot on any
        // machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Level.Build();
        // One frame before any command, so scripts have started and run a first Update before the
        // first input.
        Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so "mouse  10 20" still gives three words and a blank
            // line gives none. A command missing its argument throws on words[1] and ends the
            // program.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "mouse":
                    // Coordinates are pixels; z is always 0.
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    break;
                case "down":
                case "up":
                    Input.SetMouseButton(words[0] == "down");
                    break;
                case "hold":
                case "release":
                case "press":
                    // "press" holds the key for the one frame below and releases it after, so
                    // GetKeyDown sees it once; "hold" keeps the key down until "release".
                    Input.SetKey(Enum.Parse<KeyCode>(words[1]), words[0] != "release");
                    break;
                case "scroll":
                    // The scroll lasts one frame, because Input.EndFrame zeroes it.
                    Input.mouseScrollDelta = new Vector2(0, float.Parse(words[1]));
                    break;
                case "show":
                    Show();
                    // "show" and unknown commands skip the frame.
                    continue;
                case "wait":
                    // Runs words[1] - 1 frames here plus the one after the switch: "wait 3" runs
                    // three frames, and "wait 0" or "wait 1" runs one.
                    for (int i = 1; i < int.Parse(words[1]); i++)
                    {
                        Frame();
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    continue;
            }
            Frame();
            if (words[0] == "press")
            {
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), false);
            }
        }
        // At the end of input, the final state is printed once.
        Show();
    }

    // Runs a frame, then acts on a scene load or a quit that a script asked for.
    static void Frame()
    {
        Engine.Frame(FrameTime);
        if (SceneManager.requestedBuildIndex >= 0)
        {
            // The index is read before Clear, which resets the request to -1.
            int index = SceneManager.requestedBuildIndex;
            Engine.Clear();
            SceneManager.activeBuildIndex = index;
            // The same level is built for any index; only activeBuildIndex differs.
            Level.Build();
            Console.WriteLine("Loaded level " + index);
        }
        if (Application.quitRequested)
        {
            // Prints the screen and exits with code 0, without reading further input.
            Show();
            Environment.Exit(0);
        }
    }

    static void Show()
    {
        // Takes the first camera on an active object; with none, this throws.
        Camera cam = Engine.Components<Camera>()[0];
        Console.WriteLine("== camera at " + Format(cam.transform.position) + ", size " + cam.orthographicSize.ToString("0.##"));
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            Vector3 right = go.transform.right;
            // The angle is the direction of the object's right axis in degrees: a block turned by
            // Euler(0, 0, -90) has right (0, -1, 0) and prints -90deg.
            string line = go.name + " " + Format(go.transform.position) + " " + Math.Round(Math.Atan2(right.y, right.x) * 180.0 / Math.PI) + "deg";
            MeshRenderer renderer = go.GetComponent<MeshRenderer>();
            if (renderer && renderer.sharedMaterial)
            {
                Color c = renderer.sharedMaterial.color;
                line += " colour " + c.r.ToString("0.##") + "/" + c.g.ToString("0.##") + "/" + c.b.ToString("0.##");
            }
            TextMesh text = go.GetComponent<TextMesh>();
            if (text)
            {
                // Double newlines become " | "; single newlines are kept.
                line += " \"" + text.text.Trim().Replace("\n\n", " | ") + "\"";
            }
            Console.WriteLine(line);
        }
        foreach (AudioSource source in Engine.Components<AudioSource>())
        {
            Console.WriteLine("music " + source.clip.name + " volume " + source.volume.ToString("0.##"));
        }
    }

    static string Format(Vector3 v)
    {
        // Prints up to two decimals with trailing zeros dropped: 1/3 prints 0.33 and 2.0 prints 2.
        return "(" + v.x.ToString("0.##") + ", " + v.y.ToString("0.##") + ", " + v.z.ToString("0.##") + ")";
    }
}
