/*
 * Tests for a particle's motion, drag, glow, trail, death and its leaving a chamber.
 */
using UnityEngine;
using Xunit;

public class ParticleTests
{
    [Fact]
    public void MovesSlowsGlowsAndDiesAfterTwoSecondsAloneOrWhenTooSlow()
    {
        Manager manager = Play.NewScene();
        Particle part = Play.Shoot(Play.H, Vector3.zero, new Vector3(100, 0, 0));
        Particle slow = Play.Shoot(Play.H, new Vector3(0, 10, 0), new Vector3(0.05f, 0, 0));

        Play.Run(0.04f);
        Assert.False(slow);
        // 100 m/s for 0.04 s gives x = 4; speed decays as exp(-0.1 t), so by exp(-0.004) here.
        Assert.Equal(4.0f, part.transform.position.x, 2);
        Assert.Equal(100.0f * Mathf.Exp(-0.004f), part.Velocity.x, 3);
        // Glow grows with speed, 1 + 0.005 per m/s: about 1.5 at 100 m/s, scaling both color and
        // size.
        float glow = 1.0f + part.Velocity.magnitude * 0.005f;
        Assert.Equal(Play.H.baseColor.r * glow, part.GetComponent<MeshRenderer>().sharedMaterial.color.r, 3);
        Assert.Equal(glow, part.transform.localScale.x, 3);
        Vector3[] trail = Engine.Components<Ribbon>()[0].GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(part.transform.position.x, trail[trail.Length - 1].x, 3);
        Assert.Equal("Active particles: 1 / 50", manager.ParticleCounter.text);

        Play.Run(2.0f);
        Assert.False(part);
        Assert.Empty(Engine.Components<Ribbon>());
        Assert.Equal("Active particles: 0 / 50", manager.ParticleCounter.text);
    }

    [Fact]
    public void LeavingAChamberClearsItFromThatChamber()
    {
        Play.NewScene();
        Chamber chamber = ChamberTests.WithReaction(Vector3.zero, (Play.H, 15), (Play.He, 15));
        Particle passing = Play.Shoot(Play.H, new Vector3(0, 1, 0), new Vector3(0, 15, 0));
        Play.Run(0.6f);

        // Helium alone now, so the hydrogen's earlier pass must not still count as an input.
        Play.Shoot(Play.He, new Vector3(0, 1, 0), new Vector3(0, 15, 0));
        Play.Run(0.1f);
        Assert.True(passing);
        // No particle moving along x, so no output was ejected.
        Assert.Empty(Engine.Components<Particle>().FindAll(p => p.Velocity.x > 1));
    }
}
