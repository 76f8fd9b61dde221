/*
 * Tests for the chamber, each built by WithReaction with a book of one reaction: a full set of
 * inputs is destroyed and turned into outputs, while a missing input, a speed out of band or the
 * particle limit stop the output.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ChamberTests
{
    // A chamber whose book holds one reaction of these inputs into helium at 10 m/s.
    public static Chamber WithReaction(Vector3 position, params (TypeParticle part, float speed)[] inputs)
    {
        var reaction = ScriptableObject.CreateInstance<TypeReaction>();
        reaction.inputs = new List<TypeReaction.TypeReactant>();
        foreach ((TypeParticle part, float speed) in inputs)
        {
            reaction.inputs.Add(Level.Reactant(part, speed));
        }
        reaction.outputs = new List<TypeReaction.TypeReactant> { Level.Reactant(Play.He, 10) };
        var book = ScriptableObject.CreateInstance<TypeReactionList>();
        book.reactions = new List<TypeReaction> { reaction };
        return Level.Chamber(null, position, book, Play.Template);
    }

    [Fact]
    public void ReactionDestroysItsInputsAndEjectsItsOutputsAlongTheRightAxis()
    {
        Play.NewScene();
        Chamber chamber = WithReaction(Vector3.zero, (Play.H, 15));
        // A quarter turn about z, so the output moving along world y checks that ejection follows
        // the chamber's rotation.
        chamber.transform.rotation = Quaternion.Euler(0, 0, 90);
        Particle input = Play.Shoot(Play.H, new Vector3(-1, 0, 0), new Vector3(-15, 0, 0));

        Play.Run(0.06f);
        Assert.False(input);
        Particle output = Engine.Components<Particle>()[0];
        Assert.Equal(Play.He, output.typePart);
        // Compared to one decimal place, and the position below to whole units.
        Assert.Equal(10.0f, output.Velocity.y, 1);
        Assert.Equal(-6.0f, output.transform.position.x, 0);
    }

    [Fact]
    public void OneParticleFillsOneInputAndASpeedOutsideTheBandReactsNothing()
    {
        Play.NewScene();
        // This one needs two hydrogen, so the single particle shot at it fills one input and
        // nothing reacts.
        WithReaction(Vector3.zero, (Play.H, 15), (Play.H, 15));
        WithReaction(new Vector3(20, 0, 0), (Play.H, 15));
        Particle alone = Play.Shoot(Play.H, new Vector3(0, 1, 0), new Vector3(0, 15, 0));
        // 23 m/s against an asked 15 falls outside the accepted band.
        Particle tooFast = Play.Shoot(Play.H, new Vector3(20, 1, 0), new Vector3(0, 23, 0));

        Play.Run(0.1f);
        Assert.True(alone);
        Assert.True(tooFast);
        Assert.Equal(2, Engine.Components<Particle>().Count);
    }

    [Fact]
    public void AtTheParticleLimitNothingIsEjected()
    {
        Manager manager = Play.NewScene();
        manager.maxParticleCount = 0;
        WithReaction(Vector3.zero, (Play.H, 15));
        Particle input = Play.Shoot(Play.H, new Vector3(0, 1, 0), new Vector3(0, 15, 0));

        Play.Run(0.1f);
        // With the limit at zero the input is still used up, yet no output appears.
        Assert.False(input);
        Assert.Empty(Engine.Components<Particle>());
    }
}
