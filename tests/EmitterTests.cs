using UnityEngine;
using Xunit;

// The engine's state is one scene for all tests, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EmitterTests
{
    [Fact]
    public void EjectsAtItsPeriodUntilTheParticleLimit()
    {
        Manager manager = Level.Manager();
        manager.maxParticleCount = 3;
        TypeParticle type = Level.Type("Hydrogen", "H", Color.white);
        Emitter emitter = Level.Emitter(Vector3.zero, type, Level.ParticleTemplate());
        emitter.EjectSpeed = 5;
        emitter.EjectPeriod = 0.5f;

        Run(0.1f);
        Assert.Equal("Active particles: 1 / 3", manager.ParticleCounter.text);
        Particle first = Engine.Components<Particle>()[0];
        Assert.Equal(type, first.typePart);
        Assert.Equal(5.0f, first.Velocity.y, 1);
        Run(0.5f);
        Assert.Equal("Active particles: 2 / 3", manager.ParticleCounter.text);
        Run(1.0f);
        Assert.Equal("Active particles: 3 / 3", manager.ParticleCounter.text);
    }

    static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }
}
