/*
 * Tests for menu buttons: loading the next level or a set one, quitting, toggling a target and
 * hiding a list of objects, and the reaction book's text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ButtonsLoadTheNextLevelOrTheirOwnOrQuit()
    {
        Manager manager = Play.NewScene();
        SceneManager.activeBuildIndex = 2;
        Level.Button("Next", manager.menuObject, new Vector3(-20, 0, -29.5f)).clicFinishLevel = true;
        ButtonMenu restart = Level.Button("Restart", manager.menuObject, new Vector3(0, 0, -29.5f));
        restart.loadLevel = true;
        restart.levelIndex = 1;
        Level.Button("Quit", manager.menuObject, new Vector3(20, 0, -29.5f)).clicQuitGame = true;

        Play.Click(-20, 0);
        // From build index 2 the Next button asks for 3.
        Assert.Equal(3, SceneManager.requestedBuildIndex);
        Play.Click(0, 0);
        // Restart asks for its own levelIndex, 1, instead of the next one.
        Assert.Equal(1, SceneManager.requestedBuildIndex);
        Assert.False(Application.quitRequested);
        Play.Click(20, 0);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OtherButtonsToggleTheirTargetAndHideWhatTheyDisable()
    {
        Manager manager = Play.NewScene();
        ButtonMenu button = Level.Button("Book", manager.menuObject, new Vector3(0, 0, -29.5f));
        button.TargetToggle = new GameObject("Book");
        GameObject other = new GameObject("Other");
        // The null entry checks that an empty slot in ToDisable is skipped without error.
        button.ToDisable = new List<GameObject> { null, other };

        Play.Click(0, 0);
        Assert.False(button.TargetToggle.activeSelf);
        Assert.False(other.activeSelf);
        Play.Click(0, 0);
        Assert.True(button.TargetToggle.activeSelf);
        // A second click turns the target back on, while other stays off: ToDisable only hides.
        Assert.False(other.activeSelf);
        // Still -1, as neither click asked for a level.
        Assert.Equal(-1, SceneManager.requestedBuildIndex);
    }

    [Fact]
    public void BookListsEachReaction()
    {
        Play.NewScene();
        var fusion = ScriptableObject.CreateInstance<TypeReaction>();
        fusion.inputs = new List<TypeReaction.TypeReactant> { Level.Reactant(Play.H, 15), Level.Reactant(Play.H, 20) };
        fusion.outputs = new List<TypeReaction.TypeReactant> { Level.Reactant(Play.He, 10) };
        var fission = ScriptableObject.CreateInstance<TypeReaction>();
        fission.inputs = new List<TypeReaction.TypeReactant> { Level.Reactant(Play.He, 30) };
        fission.outputs = new List<TypeReaction.TypeReactant> { Level.Reactant(Play.H, 5), Level.Reactant(Play.H, 6) };
        BookDisplay display = new GameObject("Book").AddComponent<BookDisplay>();
        display.book = ScriptableObject.CreateInstance<TypeReactionList>();
        display.book.reactions = new List<TypeReaction> { fusion, fission };
        display.textList = Level.Text("BookText", null, Vector3.zero);

        Engine.Frame(0.02f);
        // Each reaction becomes its inputs joined by " + ", the arrow, its outputs joined the same
        // way, then a blank line; each reactant is its type name and speed in m/s.
        Assert.Equal("Hydrogen 15m/s + Hydrogen 20m/s    ===>>>   Helium 10m/s\n\n"
            + "Helium 30m/s    ===>>>   Hydrogen 5m/s + Hydrogen 6m/s\n\n", display.textList.text);
    }
}
