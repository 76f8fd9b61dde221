/*
 * Assembles one level entirely from code. Build first makes the camera and Manager, whose panels
 * hang under the camera. It then makes the particle template, two particle types and a reaction
 * book, and hands the template and book to both the menu chamber and the track chamber, and the
 * template to the emitter too. The block factories go through Solid or a bare GameObject and fill
 * only the fields the game scripts read; Describe then turns the menu copies into buttons. Build
 * reads the camera back as a panel's parent, so Manager must run before anything that needs it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds in code the objects a scene of the game would hold, with placeholder art only: plain
/// materials, rectangle meshes and silent music.
/// </summary>
public static class Level
{
    /// <summary>
    /// Base colour for segments and branches; being a struct, it is copied on each use.
    /// </summary>
    static readonly Color Grey = new Color(0.6f, 0.6f, 0.6f);

    /// <summary>
    /// Makes a flat quad in the z = 0 plane from four corners: bottom left, top left, top right,
    /// bottom right. Triangles 0-1-2 and 0-2-3 split it along the bottom-left to top-right diagonal
    /// and run clockwise as seen from negative z, where the camera sits. Rectangle(-3, 0, 3, 8)
    /// gives a quad 6 wide and 8 tall whose origin is the middle of its bottom edge.
    /// </summary>
    public static Mesh Rectangle(float xMin, float yMin, float xMax, float yMax)
    {
        var mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(xMin, yMin, 0), new Vector3(xMin, yMax, 0), new Vector3(xMax, yMax, 0), new Vector3(xMax, yMin, 0) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        // Makes the bounds cover the four corners: for Rectangle(-1, -1, 1, 1) they are centred on
        // zero with size 2 by 2.
        mesh.RecalculateBounds();
        return mesh;
    }

    /// <summary>
    /// An object at a world position under a parent, with a plain material, and a collider when it
    /// has a mesh.
    /// </summary>
    public static GameObject Solid(string name, Transform parent, Vector3 position, Mesh mesh, Color color)
    {
        var go = new GameObject(name);
        // The parent is set before the position, and the position is the world one, so the object
        // lands at the given point wherever the parent is.
        go.transform.parent = parent;
        go.transform.position = position;
        // Each call makes its own Material, so recolouring one object's renderer never changes
        // another's.
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = color };
        // A null mesh, as for the particle template and the chamber's explosion, leaves only the
        // renderer, with no filter and no collider.
        if (mesh)
        {
            go.AddComponent<MeshFilter>().mesh = mesh;
            // The collider uses the same mesh instance as the filter.
            go.AddComponent<MeshCollider>().sharedMesh = mesh;
        }
        return go;
    }

    public static TextMesh Text(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        // Returns the TextMesh rather than the object, and sets no text.
        return go.AddComponent<TextMesh>();
    }

    public static TypeParticle Type(string visibleName, string symbol, Color color)
    {
        // Particle types are ScriptableObject instances made at run time; both name and
        // visibleName take the given name.
        var type = ScriptableObject.CreateInstance<TypeParticle>();
        type.name = visibleName;
        type.visibleName = visibleName;
        type.symbol = symbol;
        type.baseColor = color;
        // The ribbon colour is the base colour halved in every channel, alpha included: hydrogen's
        // (1, 0.5, 0.2, 1) gives (0.5, 0.25, 0.1, 0.5).
        type.ribbonColor = color * 0.5f;
        return type;
    }

    public static TypeReaction.TypeReactant Reactant(TypeParticle part, float speed)
    {
        return new TypeReaction.TypeReactant { part = part, speed = speed };
    }

    /// <summary>
    /// The particle prefab with its ribbon prefab, both kept out of the scene.
    /// </summary>
    public static Particle ParticleTemplate()
    {
        // The ribbon is not a child of the particle, only referenced through ribbonTemplate, so it
        // needs its own KeepOutOfScene call.
        var ribbon = new GameObject("Ribbon").AddComponent<Ribbon>();
        ribbon.RibbonMat = new Material();
        Engine.KeepOutOfScene(ribbon.gameObject);
        // No parent and no mesh: the particle gets a white renderer but no filter or collider.
        Particle particle = Solid("Particle", null, Vector3.zero, null, Color.white).AddComponent<Particle>();
        particle.ribbonTemplate = ribbon;
        Engine.KeepOutOfScene(particle.gameObject);
        return particle;
    }

    public static CurveSegment Segment(string name, Transform parent, Vector3 position, float length, float curve, float size)
    {
        // Segments skip Solid, so no renderer, filter or collider is added here, only the
        // CurveSegment with its own material.
        CurveSegment segment = new GameObject(name).AddComponent<CurveSegment>();
        segment.transform.parent = parent;
        segment.transform.position = position;
        segment.length = length;
        segment.curve = curve;
        segment.size = size;
        segment.baseColor = Grey;
        segment.mat = new Material();
        return segment;
    }

    // Its mesh spans the straight way up and the arc to the right.
    public static Branch Branch(Transform parent, Vector3 position)
    {
        Branch branch = Solid("Branch", parent, position, Rectangle(-1, 0, 5, 9), Grey).AddComponent<Branch>();
        branch.size = 4.0f;
        branch.baseColor = Grey;
        branch.mat = new Material();
        return branch;
    }

    public static Chamber Chamber(Transform parent, Vector3 position, TypeReactionList book, Particle template)
    {
        // The renderer starts white while baseColor holds the blue.
        Chamber chamber = Solid("Chamber", parent, position, Rectangle(-3, 0, 3, 8), Color.white).AddComponent<Chamber>();
        chamber.baseColor = new Color(0.3f, 0.4f, 1.0f);
        chamber.mat = new Material();
        chamber.book = book;
        chamber.Template = template;
        // The explosion is a mesh-less child renderer; it is given the chamber's own world
        // position, so it sits at the chamber's origin.
        chamber.explosion = Solid("Explosion", chamber.transform, position, null, Color.white).GetComponent<MeshRenderer>();
        return chamber;
    }

    public static Emitter Emitter(Vector3 position, TypeParticle type, Particle template)
    {
        // Emitters and captors always sit at the root, with their name text as a child at the same
        // point.
        Emitter emitter = Solid("Emitter", null, position, Rectangle(-1, -1, 1, 1), new Color(0.2f, 0.8f, 0.2f)).AddComponent<Emitter>();
        emitter.typePart = type;
        emitter.Template = template;
        emitter.partName = Text("EmitterName", emitter.transform, position);
        return emitter;
    }

    public static Captor Captor(Vector3 position, TypeParticle type)
    {
        Captor captor = Solid("Captor", null, position, Rectangle(-2, -2, 2, 2), Color.white).AddComponent<Captor>();
        captor.typePart = type;
        // The name goes one unit above the goal text.
        captor.partName = Text("CaptorName", captor.transform, position + Vector3.up);
        captor.goalDisplay = Text("CaptorGoal", captor.transform, position);
        return captor;
    }

    public static ButtonMenu Button(string name, GameObject panel, Vector3 position)
    {
        // The button hangs under the panel, so deactivating the panel makes its buttons inactive
        // in the hierarchy too.
        ButtonMenu button = Solid(name, panel.transform, position, Rectangle(-3, -1.5f, 3, 1.5f), Color.white).AddComponent<ButtonMenu>();
        button.IsButton = true;
        button.enableDrag = false;
        button.visibleName = name;
        button.ToDisable = new List<GameObject>();
        return button;
    }

    /// <summary>
    /// The camera, and a Manager with its HUD, tooltips, cursor and four panels on layer 10 at the
    /// menu depth, following the camera; menuQuit and menuFinish start hidden.
    /// </summary>
    public static Manager Manager()
    {
        // Only the camera's transform is kept; Build finds it again as the parent of menuObject.
        Transform cam = new GameObject("Camera").AddComponent<Camera>().transform;
        cam.position = new Vector3(0, 0, -50);
        Manager manager = new GameObject("Manager").AddComponent<Manager>();
        // Rect(-60, -40, 120, 80) spans x from -60 to 60 and y from -40 to 40.
        manager.camLimits = new Rect(-60, -40, 120, 80);
        // The HUD texts are camera children at world z -30, 20 units in front of the camera at -50
        // and nearer to it than the panels at -29.
        manager.ParticleCounter = Text("ParticleCounter", cam, new Vector3(-40, -22, -30));
        manager.ParticleSpeed = Text("ParticleSpeed", cam, new Vector3(-40, -24, -30));
        manager.menuBlockName = Text("BlockName", cam, new Vector3(10, -18, -30));
        manager.menuBlockDescription = Text("BlockDescription", cam, new Vector3(10, -20, -30));
        manager.menuBlockDescription2 = Text("BlockDescription2", cam, new Vector3(10, -22, -30));
        // The cursor stays at the root, not under the camera.
        manager.mouseCursor = new GameObject("Cursor").transform;
        // Every panel sits at (0, 0, -29), so its mesh alone sets where it shows: the block menu
        // spans x 30 to 44 and y -24 to 24.
        manager.menuObject = Panel("BlockMenu", cam, Rectangle(30, -24, 44, 24));
        manager.miniMenuObject = Panel("MiniMenu", cam, Rectangle(-44, 18, -36, 24));
        manager.menuQuit = Panel("QuitMenu", cam, Rectangle(-10, -6, 10, 6));
        manager.menuFinish = Panel("FinishMenu", cam, Rectangle(-10, -6, 10, 6));
        manager.menuQuit.SetActive(false);
        manager.menuFinish.SetActive(false);
        return manager;
    }

    static GameObject Panel(string name, Transform cam, Mesh mesh)
    {
        // Buttons placed at z -29.5 in Build end up half a unit nearer the camera than this panel.
        GameObject panel = Solid(name, cam, new Vector3(0, 0, -29), mesh, new Color(0.1f, 0.1f, 0.1f));
        panel.layer = 10;
        return panel;
    }

    /// <summary>
    /// The level: with no input, hydrogen from the emitter is sped up, turned, let through the
    /// branch and fused in the chamber, and the helium it makes fills the captor's goal.
    /// </summary>
    public static void Build()
    {
        Manager manager = Manager();
        // Manager returns no camera, so it is recovered as the menu panel's parent.
        Transform cam = manager.menuObject.transform.parent;
        Particle template = ParticleTemplate();
        TypeParticle hydrogen = Type("Hydrogen", "H", new Color(1.0f, 0.5f, 0.2f));
        TypeParticle helium = Type("Helium", "He", new Color(0.8f, 0.3f, 1.0f));
        // The only reaction: hydrogen at speed 15 in, helium at speed 10 out. It is the single
        // entry of the book both chambers share.
        var fusion = ScriptableObject.CreateInstance<TypeReaction>();
        fusion.visibleName = "Fusion";
        fusion.inputs = new List<TypeReaction.TypeReactant> { Reactant(hydrogen, 15) };
        fusion.outputs = new List<TypeReaction.TypeReactant> { Reactant(helium, 10) };
        var book = ScriptableObject.CreateInstance<TypeReactionList>();
        book.reactions = new List<TypeReaction> { fusion };

        // The block menu: one button of each kind a player lays.
        Transform menu = manager.menuObject.transform;
        // Menu blocks sit at z -29.5, just in front of the block menu panel. Straight has length 8
        // and no curve; Curve has length 0 and curve 1.
        Describe(Segment("Straight", menu, new Vector3(33, 12, -29.5f), 8, 0, 10), "Straight", "Keeps particles on its line", "");
        Describe(Segment("Curve", menu, new Vector3(33, 0, -29.5f), 0, 1, 4), "Curve", "Turns particles a quarter", "");
        Describe(Branch(menu, new Vector3(33, -14, -29.5f)), "Branch", "Fast particles turn", "Slow ones go straight");
        Describe(Chamber(menu, new Vector3(41, 12, -29.5f), book, template), "Chamber", "Particles react inside", "by the reaction book");

        // The reaction book, toggled from the mini menu.
        GameObject bookPanel = Panel("BookPanel", cam, Rectangle(-20, -10, 20, 10));
        BookDisplay display = bookPanel.AddComponent<BookDisplay>();
        display.book = book;
        display.textList = Text("BookText", bookPanel.transform, new Vector3(-18, 8, -29.5f));
        bookPanel.SetActive(false);
        Button("Book", manager.miniMenuObject, new Vector3(-40, 21, -29.5f)).TargetToggle = bookPanel;

        // Quit and Back go on the quit panel and Next and Restart on the finish panel; Manager
        // made both panels inactive, so these buttons start inactive with them.
        Button("Quit", manager.menuQuit, new Vector3(-5, 0, -29.5f)).clicQuitGame = true;
        Button("Back", manager.menuQuit, new Vector3(5, 0, -29.5f)).TargetToggle = manager.menuQuit;
        Button("Next", manager.menuFinish, new Vector3(-5, 0, -29.5f)).clicFinishLevel = true;
        Button("Restart", manager.menuFinish, new Vector3(5, 0, -29.5f)).loadLevel = true;

        // The track, laid on the field with enableDrag off.
        var track = new List<Block>
        {
            Emitter(new Vector3(-30, -16, -2), hydrogen, template),
            Segment("Accelerator", null, new Vector3(-30, -14, 0), 10, 0, 10),
            Segment("Turn", null, new Vector3(-30, -4, 0), 0, 1, 8),
            Branch(null, new Vector3(-22, 4, 0)),
            Chamber(null, new Vector3(-13, 4, 0), book, template),
            Captor(new Vector3(-7, -3, -2), helium),
        };
        // Only the track blocks are pinned here; the menu blocks' enableDrag is left untouched.
        foreach (Block block in track)
        {
            block.enableDrag = false;
        }
        ((Emitter)track[0]).EjectSpeed = 8;
        ((Emitter)track[0]).EjectPeriod = 1.5f;
        ((CurveSegment)track[1]).SpeedMultiplier = 1;
        ((Captor)track[5]).particleRequest = 3;
        ((Captor)track[5]).speedRequest = 10;
        // Turning -90 about z maps the branch mesh's y range 0 to 9 onto x 0 to 9, so from (-22,
        // 4) it reaches x -13, where the chamber begins. The casts above rely on the list's order:
        // the emitter at index 0 and the captor at 5.
        track[3].transform.rotation = Quaternion.Euler(0, 0, -90);
        track[4].transform.rotation = Quaternion.Euler(0, 0, -90);

        MusicPlayer music = new GameObject("Music").AddComponent<MusicPlayer>();
        // Each clip is 4 * 44100 = 176400 samples of one channel at 44100 Hz, which is four
        // seconds, with no sample data set.
        music.Music_Base = AudioClip.Create("Base", 4 * 44100, 1, 44100, false);
        music.Music_Level1 = AudioClip.Create("Level1", 4 * 44100, 1, 44100, false);
    }

    /// <summary>
    /// Turns a block into a menu entry by setting its button flag, its name and two lines of
    /// description.
    /// </summary>
    static void Describe(Block button, string visibleName, string description, string description2)
    {
        button.IsButton = true;
        button.visibleName = visibleName;
        button.description = description;
        button.description2 = description2;
    }
}
