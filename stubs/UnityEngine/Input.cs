// Stand-in for the Unity engine: input, time, screen, application, log and scenes, each set or
// read by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Delete,
        Escape,
        H,
        R,
        T,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        RightShift,
        LeftShift,
    }

    /// <summary>
    /// The host sets the pointer (in pixels, origin bottom left), the left button, the keys held
    /// and the scroll of this frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static bool button;
        static bool buttonBefore;

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void SetMouseButton(bool down)
        {
            button = down;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetMouseButton(int index) => index == 0 && button;
        public static bool GetMouseButtonDown(int index) => GetMouseButton(index) && !buttonBefore;

        internal static void Clear()
        {
            held.Clear();
            button = false;
            mousePosition = new Vector3();
            EndFrame();
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            buttonBefore = button;
            mouseScrollDelta = new Vector2();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; } = 0.02f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Application
    {
        public static bool isEditor => false;

        // Recorded for the host to act on.
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>
    /// Loads nothing itself: the host builds the level asked for in requestedBuildIndex.
    /// </summary>
    public static class SceneManager
    {
        public static int activeBuildIndex;
        public static int requestedBuildIndex = -1;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = activeBuildIndex };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            requestedBuildIndex = sceneBuildIndex;
        }
    }
}
