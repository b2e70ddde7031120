// The engine's and the scene's part, done in code: Build makes and loads what the scene would hold;
// Main runs frames in real time until the tree's timer is pinned at 180 seconds.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Wires every field CrazyTree and Tree read, then loads only four roots: camera, game, canvas
    /// and tree. Branch, fruit and explosion objects are left out, so they stay prefabs that get no
    /// Awake or Update until Instantiate copies them.
    /// </summary>
    public static CrazyTree Build()
    {
        GameObject game = Make("CrazyTree"), canvas = Make("Canvas");
        CrazyTree crazyTree = game.AddComponent<CrazyTree>();
        // The camera starts at (0, 1, -10); the camera positions the tests expect are measured
        // from here.
        crazyTree.maincamera = Make("Main Camera", null, new Vector3(0, 1, -10)).AddComponent<Camera>();
        crazyTree.audioSource = game.AddComponent<AudioSource>();
        crazyTree.ButtonClickSnd = new AudioClip { name = "ButtonClick" };
        crazyTree.LevelupSnd = new AudioClip { name = "Levelup" };
        crazyTree.TreeGrowTimerText = Make("TreeGrowTimerText", canvas.transform).AddComponent<Text>();
        crazyTree.TreeGrowthLevelText = Make("TreeGrowthLevelText", canvas.transform).AddComponent<Text>();
        crazyTree.Button1 = Make("Button1", canvas.transform).AddComponent<Button>();
        crazyTree.Button2 = Make("Button2", canvas.transform).AddComponent<Button>();
        crazyTree.Button3 = Make("Button3", canvas.transform).AddComponent<Button>();
        crazyTree.Button4 = Make("Button4", canvas.transform).AddComponent<Button>();

        Tree tree = crazyTree.tree = Make("Tree").AddComponent<Tree>();
        tree.BranchPrefab = MakeBranch("Branch", null);
        tree.Fruit1Prefab = Fruit("Fruit1").gameObject;
        tree.Fruit2Prefab = Fruit("Fruit2").gameObject;
        tree.Fruit3Prefab = Fruit("Fruit3").gameObject;
        MeshRenderer rainbow = Fruit("Fruit4");
        // The rainbow behaviour is given the renderer whose material it recolours. Each copy keeps
        // this link to its own renderer, because Copy remaps references inside the copied
        // hierarchy.
        rainbow.gameObject.AddComponent<RainbowFruit>().meshRenderer = rainbow;
        tree.Fruit4Prefab = rainbow.gameObject;
        GameObject explosion = Make("GrowthExplosion");
        // A lifetime of 2 seconds: a spawned explosion is gone 2 seconds later, which the
        // explosion test reads back from this prefab.
        explosion.AddComponent<ParticleDestroy>().destorytime = 2;
        tree.growthExplosionPrefab = explosion;
        tree.growthExplosionSpawnLoc = Make("GrowthExplosionSpawnLoc", tree.transform);
        // The trunk is a child of the tree, so loading the tree root also loads it. It starts in
        // both Branches and FreshBranches, so the first growth builds on it.
        Branch trunk = MakeBranch("Trunk", tree.transform);
        tree.Branches.Add(trunk);
        tree.FreshBranches.Add(trunk);

        Engine.LoadScene(crazyTree.maincamera.gameObject, game, canvas, tree.gameObject);
        return crazyTree;
    }

    /// <summary>
    /// On a fresh object SetParent(null) changes nothing, and the default localPosition is the zero
    /// vector.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        GameObject made = new(name);
        made.transform.SetParent(parent);
        made.transform.localPosition = localPosition;
        return made;
    }

    // The branch's tip, where its fruit and the next branches grow, is one unit up.
    static Branch MakeBranch(string name, Transform parent)
    {
        Branch branch = Make(name, parent).AddComponent<Branch>();
        branch.FruitSpawnLocation = Make("FruitSpawnLocation", branch.transform, new Vector3(0, 1, 0));
        return branch;
    }

    static MeshRenderer Fruit(string name) => Make(name).AddComponent<MeshRenderer>();

    public static void Main(string[] args)
    {
        CrazyTree crazyTree = Build();
        // An optional first argument turns on accelerated time with that multiplier. It is parsed
        // with the invariant culture, so "2.5" reads the same in any locale; a malformed number
        // throws before any frame runs.
        if (args.Length > 0)
        {
            crazyTree.acceleratetime = true;
            crazyTree.acceleratemult = float.Parse(args[0], CultureInfo.InvariantCulture);
        }
        Button[] buttons = { crazyTree.Button1, crazyTree.Button2, crazyTree.Button3, crazyTree.Button4 };
        string shown = null;
        ConcurrentQueue<string> lines = new();
        // Standard input is read on a background thread, so the frame loop never waits for a line.
        // IsBackground lets the process end while ReadLine is still blocked, and the concurrent
        // queue hands the lines across threads.
        new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) lines.Enqueue(line.Trim()); }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        do
        {
            // A 33 ms sleep gives about 30 frames a second. Each frame is passed the wall time
            // actually elapsed, so a slow frame moves the game on by as long as it really took.
            Thread.Sleep(1000 / 30);
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            while (lines.TryDequeue(out string line))
                if (line.Length == 1 && "1234".Contains(line)) buttons[line[0] - '1'].onClick.Invoke();
            string texts = crazyTree.TreeGrowTimerText.text + " | " + crazyTree.TreeGrowthLevelText.text;
            // A line is printed only when either text changes, so a timer that has not moved adds
            // no output.
            if (texts != shown) Console.WriteLine(shown = texts);
        } while (!crazyTree.TreeGrowTimerText.text.StartsWith("Time Passed : 3m"));
        Tree tree = crazyTree.tree;
        // Fruits are counted as the children of each branch's spawn location.
        int fruits = tree.Branches.Sum(branch => branch.FruitSpawnLocation.transform.childCount);
        Console.WriteLine($"Branches: {tree.Branches.Count}, fruits: {fruits}, camera: {crazyTree.maincamera.transform.position}");
    }
}
