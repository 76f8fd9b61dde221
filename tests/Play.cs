using UnityEngine;

// The engine's state is one scene for all tests, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: a new scene with a Manager, frames, particles made by hand as the
/// emitters make them, and the pointer put on a point of the field.
/// </summary>
static class Play
{
    public static readonly TypeParticle H = Level.Type("Hydrogen", "H", new Color(1.0f, 0.5f, 0.2f));
    public static readonly TypeParticle He = Level.Type("Helium", "He", new Color(0.8f, 0.3f, 1.0f));
    public static Particle Template;

    public static Manager NewScene()
    {
        Engine.Clear();
        Template = Level.ParticleTemplate();
        return Level.Manager();
    }

    // Frames of one physics step each.
    public static void Run(float seconds)
    {
        for (float t = 0.0f; t < seconds - 0.001f; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }

    public static Particle Shoot(TypeParticle type, Vector3 position, Vector3 velocity)
    {
        Particle part = Object.Instantiate(Template);
        part.typePart = type;
        part.transform.position = position;
        part.Velocity = velocity;
        return part;
    }

    // With the camera at its start and 25 units high, a unit is 21.6 pixels.
    public static void PointAt(float x, float y)
    {
        Input.mousePosition = new Vector3(960 + 21.6f * x, 540 + 21.6f * y, 0);
    }

    public static void Click(float x, float y)
    {
        PointAt(x, y);
        Input.SetMouseButton(true);
        Engine.Frame(0.02f);
        Input.SetMouseButton(false);
        Engine.Frame(0.02f);
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Xunit.Assert.Equal(expected.x, actual.x, 2);
        Xunit.Assert.Equal(expected.y, actual.y, 2);
        Xunit.Assert.Equal(expected.z, actual.z, 2);
    }

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame(0.02f);
        Input.SetKey(key, false);
    }
}
