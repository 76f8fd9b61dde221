/*
 * Scenario tests for the manager driving the built level through pointer, mouse button, keys and
 * scroll: hovering and dragging blocks from the menu, deleting, zooming, panning and the HUD
 * counters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ManagerTests
{
    static GameObject Find(string name)
    {
        // Gives the first scene object with that name, or null when none has it.
        return Engine.Objects.FirstOrDefault(go => go.name == name);
    }

    static Manager NewLevel()
    {
        Engine.Clear();
        Level.Build();
        // One frame lets the built objects run once before Manager.Inst is read.
        Engine.Frame(0.02f);
        return Manager.Inst;
    }

    [Fact]
    public void HoverShowsABlockAndMenuButtonsDragACopyThatSnapsTurnsAndCanBeDeleted()
    {
        Manager manager = NewLevel();
        Play.PointAt(33, 16);
        Engine.Frame(0.02f);
        Assert.Equal("Straight", manager.menuBlockName.text);
        Assert.Equal("Keeps particles on its line", manager.menuBlockDescription.text);
        Assert.Equal(Color.red, Find("Straight").GetComponent<MeshRenderer>().sharedMaterial.color);

        // Pressing over the menu block drags a clone of it, named Straight(Clone), rather than the
        // block itself.
        Input.SetMouseButton(true);
        Engine.Frame(0.02f);
        Play.PointAt(3.1f, 0.9f);
        Engine.Frame(0.02f);
        Transform copy = Find("Straight(Clone)").transform;
        // Pointed at 3.1, 0.9 but expected at 4, 0, so the dragged copy snaps.
        Assert.Equal(4.0f, copy.position.x, 3);
        Assert.Equal(0.0f, copy.position.y, 3);
        Play.Press(KeyCode.R);
        // R turns the copy a quarter turn about z: up (0, 1) becomes (-1, 0).
        Assert.Equal(-1.0f, copy.up.x, 3);
        Input.SetMouseButton(false);
        Engine.Frame(0.02f);
        Play.Near(new Vector3(4, 0, 0), copy.position);
        // The menu block stays where it was.
        Play.Near(new Vector3(33, 12, -29.5f), Find("Straight").transform.position);

        Play.PointAt(0, 0);
        Engine.Frame(0.02f);
        Play.Press(KeyCode.Delete);
        Engine.Frame(0.02f);
        Assert.False(copy);
    }

    [Fact]
    public void BlocksDroppedOnTheMenuGoAndButtonsOrFixedBlocksStay()
    {
        NewLevel();
        Play.PointAt(33, 16);
        Input.SetMouseButton(true);
        Engine.Frame(0.02f);
        Play.PointAt(0, 4);
        Engine.Frame(0.02f);
        Input.SetMouseButton(false);
        Engine.Frame(0.02f);
        Transform placed = Find("Straight(Clone)").transform;
        Play.PointAt(0, 4);
        Input.SetMouseButton(true);
        Engine.Frame(0.02f);
        Play.PointAt(40, -20);
        Engine.Frame(0.02f);
        Input.SetMouseButton(false);
        Engine.Frame(0.02f);
        // Dropped at 40, -20, over the menu, the placed copy is destroyed.
        Assert.False(placed);

        Transform emitter = Find("Emitter").transform;
        Play.PointAt(-30, -16);
        Engine.Frame(0.02f);
        Play.Press(KeyCode.Delete);
        Engine.Frame(0.02f);
        // The emitter at -30, -16 is fixed: Delete leaves it, and the drag below does not move it.
        Assert.True(emitter);
        Input.SetMouseButton(true);
        Engine.Frame(0.02f);
        Play.PointAt(-20, -16);
        Engine.Frame(0.02f);
        Input.SetMouseButton(false);
        Play.Near(new Vector3(-30, -16, -2), emitter.position);

        Play.PointAt(33, 16);
        Engine.Frame(0.02f);
        Play.Press(KeyCode.Delete);
        Engine.Frame(0.02f);
        Assert.True(Find("Straight"));
    }

    [Fact]
    public void ScrollZoomsWithTheMenuOnlyAtTheClosestAndTheCameraPansWithinItsLimits()
    {
        Manager manager = Play.NewScene();
        Transform cam = Engine.Components<Camera>()[0].transform;
        // Each scroll step doubles or halves orthographicSize, held at 100 at most; the menu shows
        // only at the closest size, 25.
        foreach ((float scroll, float size) in new[] { (-1.0f, 50.0f), (-1.0f, 100.0f), (-1.0f, 100.0f), (1.0f, 50.0f), (1.0f, 25.0f) })
        {
            Input.mouseScrollDelta = new Vector2(0, scroll);
            Engine.Frame(0.02f);
            Assert.Equal(size, cam.GetComponent<Camera>().orthographicSize);
            Assert.Equal(size < 26, manager.menuObject.activeSelf);
        }

        Play.PointAt(0, 0);
        Engine.Frame(0.02f);
        Input.SetMouseButton(true);
        Engine.Frame(0.02f);
        Play.PointAt(5, -2);
        Engine.Frame(0.02f);
        Input.SetMouseButton(false);
        // Dragging the pointer by 5, -2 moves the camera by -5, 2, so the view follows the
        // pointer.
        Play.Near(new Vector3(-5, 2, -50), cam.position);

        Input.SetKey(KeyCode.RightArrow, true);
        Play.Run(1.0f);
        // Arrow panning runs at five units a second and stops at x = 60.
        Assert.Equal(5.0f, cam.position.x, 2);
        Play.Run(10.0f);
        Assert.Equal(60.0f, cam.position.x);
        Input.SetKey(KeyCode.RightArrow, false);
        Play.Press(KeyCode.H);
        Play.Near(new Vector3(0, 0, -50), cam.position);

        Play.Press(KeyCode.Escape);
        Assert.True(manager.menuQuit.activeSelf);
    }

    [Fact]
    public void HudCountsParticlesAndShowsTheFastest()
    {
        Manager manager = Play.NewScene();
        Play.Shoot(Play.H, Vector3.zero, new Vector3(12.6f, 0, 0));
        Play.Shoot(Play.H, Vector3.zero, new Vector3(0, 3, 0));

        Play.Run(0.04f);
        Assert.Equal("Active particles: 2 / 50", manager.ParticleCounter.text);
        // 12.6 m/s decays to about 12.55 in 0.04 s, by the exp(-0.1 t) that ParticleTests shows,
        // and is displayed rounded to 13.
        Assert.Equal("Fastest particle: 13 m/s", manager.ParticleSpeed.text);
    }
}
