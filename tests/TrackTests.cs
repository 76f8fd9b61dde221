/*
 * Checks how track pieces steer particles and change their speed: each test builds a new scene
 * through Play, puts one segment or branch at the origin, shoots particles by hand, runs 0.02 s
 * frames and compares positions and velocities.
 */
using UnityEngine;
using Xunit;

public class TrackTests
{
    [Fact]
    public void StraightSegmentAlignsParticlesWithItsAxisAndSpeedsThemUp()
    {
        Play.NewScene();
        Level.Segment("Accelerator", null, Vector3.zero, 20, 0, 10).SpeedMultiplier = 1;
        Particle part = Play.Shoot(Play.H, new Vector3(0.5f, 1, 0), new Vector3(1, 10, 0));

        // Five frames must pull the particle from x = 0.5 onto x = 0 and cancel its sideways
        // speed.
        Play.Run(0.1f);
        Assert.Equal(0.0f, part.transform.position.x, 3);
        Assert.Equal(0.0f, part.Velocity.x, 3);
        // Expected: |(1,10,0)| ≈ 10.05 times e^0.09 ≈ 1.094, about 11.0, checked to one decimal.
        Assert.Equal(new Vector3(1, 10, 0).magnitude * Mathf.Exp(0.1f - 0.01f), part.Velocity.y, 1);
    }

    [Fact]
    public void OutsideItsSpeedRangeASegmentBrakes()
    {
        Play.NewScene();
        CurveSegment segment = Level.Segment("Accelerator", null, Vector3.zero, 20, 0, 10);
        segment.SpeedMultiplier = 1;
        segment.minSpeed = 20;
        Particle part = Play.Shoot(Play.H, new Vector3(0, 1, 0), new Vector3(0, 10, 0));

        Play.Run(0.1f);
        // Below minSpeed the factor becomes e^-0.21, so 10 × 0.81 ≈ 8.1.
        Assert.Equal(10.0f * Mathf.Exp(-0.2f - 0.01f), part.Velocity.y, 1);
    }

    [Fact]
    public void CurvedSegmentKeepsParticlesOnItsArc()
    {
        Play.NewScene();
        Level.Segment("Turn", null, Vector3.zero, 0, 1, 8);
        Particle part = Play.Shoot(Play.H, new Vector3(0.5f, 0.5f, 0), new Vector3(0, 10, 0));

        Play.Run(0.5f);
        // 8 units from (8,0,0) is a radius 8 circle through the origin; positive x speed shows the
        // turn toward +x.
        Assert.Equal(8.0f, (part.transform.position - new Vector3(8, 0, 0)).magnitude, 1);
        Assert.True(part.Velocity.x > 3.0f);
    }

    [Fact]
    public void BranchSendsSlowParticlesStraightAndFastOnesRound()
    {
        Play.NewScene();
        Level.Branch(null, Vector3.zero);
        Particle slow = Play.Shoot(Play.H, new Vector3(0.3f, 0.5f, 0), new Vector3(0, 10, 0));
        Particle fast = Play.Shoot(Play.H, new Vector3(0, 0.5f, 0), new Vector3(0, 30, 0));

        Play.Run(0.2f);
        Assert.Equal(0.0f, slow.transform.position.x, 3);
        // Only speed decides the route: 10 stays on x = 0, while 30 ends on the radius 4 arc
        // around (4,1,0).
        Assert.Equal(4.0f, (fast.transform.position - new Vector3(4, 1, 0)).magnitude, 1);
        Assert.True(fast.Velocity.x > 10.0f);
    }

    [Fact]
    public void HalfBranchInvertsTheSpeedRule()
    {
        Play.NewScene();
        Branch branch = Level.Branch(null, Vector3.zero);
        branch.isHalfLeft = true;
        branch.GetComponent<MeshCollider>().sharedMesh = Level.Rectangle(-5, 0, 1, 9);
        Particle slow = Play.Shoot(Play.H, new Vector3(0, 0.5f, 0), new Vector3(0, 10, 0));
        Particle fast = Play.Shoot(Play.H, new Vector3(0.3f, 0.5f, 0), new Vector3(0, 30, 0));

        Play.Run(0.2f);
        // With isHalfLeft, the slow particle now takes the arc around (-4,1,0) and the fast one
        // stays straight.
        Assert.Equal(4.0f, (slow.transform.position - new Vector3(-4, 1, 0)).magnitude, 1);
        Assert.True(slow.Velocity.x < -3.0f);
        Assert.Equal(0.0f, fast.transform.position.x, 3);
    }
}
