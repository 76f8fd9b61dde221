/*
 * Tests for the emitter: ejection at its period and speed, the particle limit, and the cases that
 * eject nothing.
 */
using UnityEngine;
using Xunit;

public class EmitterTests
{
    [Fact]
    public void EjectsAtItsPeriodUntilTheParticleLimit()
    {
        Manager manager = Play.NewScene();
        manager.maxParticleCount = 3;
        Emitter emitter = Level.Emitter(Vector3.zero, Play.H, Play.Template);
        emitter.EjectSpeed = 5;
        emitter.EjectPeriod = 0.5f;

        Play.Run(0.1f);
        Assert.Equal("Active particles: 1 / 3", manager.ParticleCounter.text);
        Particle first = Engine.Components<Particle>()[0];
        Assert.Equal(Play.H, first.typePart);
        Assert.Equal(5.0f, first.Velocity.y, 1);
        Play.Run(0.5f);
        Assert.Equal("Active particles: 2 / 3", manager.ParticleCounter.text);
        // Ejections due at 0, 0.5, 1.0 and 1.5 s would make four by 1.6 s, but the limit of three
        // caps the count.
        Play.Run(1.0f);
        Assert.Equal("Active particles: 3 / 3", manager.ParticleCounter.text);
    }

    [Fact]
    public void DisabledDraggedAndButtonEmittersEjectNothingAndReEnablingEjectsAtOnce()
    {
        Manager manager = Play.NewScene();
        Emitter emitter = Level.Emitter(Vector3.zero, Play.H, Play.Template);
        Emitter dragged = Level.Emitter(new Vector3(10, 0, 0), Play.H, Play.Template);
        Level.Emitter(new Vector3(20, 0, 0), Play.H, Play.Template).IsButton = true;
        Engine.Frame(0.001f);
        dragged.SetDrag(true);

        Play.Run(0.1f);
        // Only the first emitter has ejected: the dragged one and the button one add nothing.
        Assert.Equal("Active particles: 1 / 50", manager.ParticleCounter.text);
        emitter.Enabled = false;
        Play.Run(0.1f);
        Assert.Equal("Active particles: 1 / 50", manager.ParticleCounter.text);
        emitter.Enabled = true;
        // 0.04 s is enough for a second particle, showing that re-enabling ejects at once rather
        // than waiting out a period.
        Play.Run(0.04f);
        Assert.Equal("Active particles: 2 / 50", manager.ParticleCounter.text);
    }
}
