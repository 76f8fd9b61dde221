/*
 * Scenario tests for the captor, which swallows particles of its own type, and of the asked speed
 * when one is set, writes its tally into its goal text and opens the finish menu once the asked
 * count is met.
 */
using UnityEngine;
using Xunit;

public class CaptorTests
{
    [Fact]
    public void CountsItsParticlesAtTheAskedSpeedAndShowsTheFinishMenuAtTheGoal()
    {
        Manager manager = Play.NewScene();
        Captor captor = Level.Captor(new Vector3(0, 0, -2), Play.He);
        captor.particleRequest = 2;
        captor.speedRequest = 10;

        Particle first = Play.Shoot(Play.He, new Vector3(0, 0, -2.2f), new Vector3(10, 0, 0));
        Play.Run(0.06f);
        // A counted particle is destroyed, so it tests false.
        Assert.False(first);
        Assert.Equal("1/2 at 10m/s", captor.goalDisplay.text);
        Assert.False(manager.menuFinish.activeSelf);

        Play.Shoot(Play.He, new Vector3(0, 0, -2.2f), new Vector3(10, 0, 0));
        Play.Run(0.06f);
        Assert.Equal("2/2 at 10m/s", captor.goalDisplay.text);
        Assert.True(manager.menuFinish.activeSelf);
    }

    [Fact]
    public void AnotherTypeOrSpeedIsNotCountedAndNoSpeedRequestTakesAny()
    {
        Play.NewScene();
        Captor captor = Level.Captor(new Vector3(0, 0, -2), Play.He);
        // particleRequest is not set, and the expected 0/10 shows it starts at ten.
        captor.speedRequest = 10;
        Captor anySpeed = Level.Captor(new Vector3(20, 0, -2), Play.He);
        Particle otherType = Play.Shoot(Play.H, new Vector3(0, 0, -2.2f), new Vector3(10, 0, 0));
        Particle otherSpeed = Play.Shoot(Play.He, new Vector3(0, 1, -2.2f), new Vector3(16, 0, 0));
        Play.Shoot(Play.He, new Vector3(20, 0, -2.2f), new Vector3(50, 0, 0));

        Play.Run(0.06f);
        Assert.True(otherType);
        Assert.True(otherSpeed);
        Assert.Equal("0/10 at 10m/s", captor.goalDisplay.text);
        // With no speed asked, the text drops the speed part and a 50 m/s helium still counts.
        Assert.Equal("1/10", anySpeed.goalDisplay.text);
    }
}
