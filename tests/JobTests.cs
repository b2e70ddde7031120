/*
 * Drives the example scene through Engine in half-second frames and checks what CrazyTree and Tree
 * show and do: the timer and level texts, accelerated time, branches and camera moving every 15
 * seconds, button-driven fruit, rainbow colour blending and removal of the growth explosion.
 * Sounds and other prints are read by swapping Console's writer for a StringWriter. Engine keeps
 * its state in static fields, so each Scene.Build replaces whatever scene ran before, and the
 * latest built scene is the one Run drives.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test builds the start's scene and runs it in frames of half a second.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test starts from a scene just built
    /// by Scene.Build, with Engine's time at 0.
    /// </summary>
    readonly CrazyTree game = Scene.Build();
    Tree tree => game.tree;

    /// <summary>
    /// The Console writer is not put back afterwards, so later output in the same test also goes to
    /// this writer.
    /// </summary>
    static string Output(Action act)
    {
        StringWriter output = new();
        Console.SetOut(output);
        act();
        return output.ToString();
    }

    static void Run(float seconds)
    {
        // Runs seconds * 2 frames of 0.5 s each: Run(31) is 62 frames and Run(0.5f) is one.
        for (int frame = 0; frame < seconds * 2; frame++) Engine.Frame(0.5f);
    }

    /// <summary>
    /// Only the first child of the spawn location is returned, and null if it has none.
    /// </summary>
    static GameObject FruitOn(Branch branch) =>
        branch.FruitSpawnLocation.transform.childCount > 0 ? branch.FruitSpawnLocation.transform.GetChild(0).gameObject : null;

    static Color ColourOf(GameObject fruit) => fruit.transform.GetComponent<MeshRenderer>().material.GetColor("_Color");

    [Fact]
    public void TimerAndScreenShowTimeAndLevelUntilPinnedAt180Seconds()
    {
        // The three runs add up to 31 s, then 125 s (2m 5s), then 180 s (3m 0s). Thirty more
        // seconds then print nothing and leave the timer at 3m 0s.
        Run(31);
        Assert.Equal("Time Passed : 31s", game.TreeGrowTimerText.text);
        Assert.Equal("Tree Grow Level: 3", game.TreeGrowthLevelText.text);
        Run(94);
        Assert.Equal("Time Passed : 2m 5s", game.TreeGrowTimerText.text);
        Run(55);
        Assert.Equal("Time Passed : 3m 0s", game.TreeGrowTimerText.text);
        Assert.Equal("Tree Grow Level: 12", game.TreeGrowthLevelText.text);
        Assert.Equal("", Output(() => Run(30)));
        Assert.Equal("Time Passed : 3m 0s", game.TreeGrowTimerText.text);
    }

    [Fact]
    public void AcceleratedTimeRunsOnePlusMultTimesAsFast()
    {
        game.acceleratetime = true;
        game.acceleratemult = 2;
        // Ten seconds of frames show 30 s on the timer, three times as fast: one plus the
        // multiplier of 2.
        Run(10);
        Assert.Equal("Time Passed : 30s", game.TreeGrowTimerText.text);
    }

    [Fact]
    public void EveryFifteenSecondsFreshBranchesGrowAndTheCameraMoves()
    {
        Branch trunk = tree.Branches[0];
        string output = Output(() => Run(15));
        Assert.Contains("Tree Grow Level: 2", output);
        Assert.Contains("Sound: Levelup", output);
        Branch[] grown = Enumerable.Range(0, trunk.transform.childCount)
            .Select(i => trunk.transform.GetChild(i).GetComponent<Branch>()).OfType<Branch>().ToArray();
        // Either one or two branches grow on the trunk, so the checks that follow hold for both
        // counts.
        Assert.InRange(grown.Length, 1, 2);
        Assert.Equal(grown, tree.FreshBranches);
        Assert.Equal(grown.Prepend(trunk), tree.Branches);
        Assert.All(grown, branch => Assert.Equal(trunk.FruitSpawnLocation.transform.position.ToString(), branch.transform.position.ToString()));
        Assert.Equal("(2.00, 2.00, 2.00)", tree.growthExplosionSpawnLoc.transform.GetChild(0).localScale.ToString());
        // Both camera checks match one move of (0, 1, -2.5) from the Build position (0, 1, -10)
        // every 15 s: one move by 15 s, and twelve by 180 s, which gives (0, 13, -40).
        Assert.Equal("(0.00, 2.00, -12.50)", game.maincamera.transform.position.ToString());
        Run(165);
        Assert.Equal(Tree.maxgrowthLevel, tree.currentgrowthLevel);
        Assert.Equal("(0.00, 13.00, -40.00)", game.maincamera.transform.position.ToString());
    }

    [Fact]
    public void EachButtonHangsItsFruitOnAThirdOfTheBranchesAndABranchKeepsItsFirst()
    {
        // The click comes after one frame, before 30 s have passed. It plays the click sound but
        // puts no fruit on the trunk.
        Run(0.5f);
        Assert.Contains("Sound: ButtonClick", Output(game.Button1.onClick.Invoke));
        Assert.Null(FruitOn(tree.Branches[0]));
        for (int button = 1; button <= 4; button++)
        {
            // Each Build replaces the running scene, so the frames that follow drive this new
            // scene and not the test's game field.
            CrazyTree scene = Scene.Build();
            Run(30);
            Button[] buttons = { scene.Button1, scene.Button2, scene.Button3, scene.Button4 };
            buttons[button - 1].onClick.Invoke();
            GameObject[] fruits = scene.tree.Branches.Select(FruitOn).OfType<GameObject>().ToArray();
            // Count / 3 is integer division; with 10 branches, for example, 3 of them get fruit.
            Assert.Equal(scene.tree.Branches.Count / 3, fruits.Length);
            Assert.All(fruits, fruit => Assert.Equal("Fruit" + button, fruit.name));
            // Nine clicks of Count / 3 fruits each must meet some branch twice.
            for (int click = 0; click < 8; click++) buttons[click % 4].onClick.Invoke();
            // However many clicks land on the same branch, it never holds more than one fruit.
            Assert.All(scene.tree.Branches, branch => Assert.InRange(branch.FruitSpawnLocation.transform.childCount, 0, 1));
        }
    }

    [Fact]
    public void RainbowFruitsBlendTheirOwnColoursStepByStep()
    {
        Run(30);
        game.Button4.onClick.Invoke();
        GameObject first = tree.Branches.Select(FruitOn).First(fruit => fruit != null);
        Run(0.5f);
        Assert.Equal(new Color(1, 0, 0.5f), ColourOf(first));
        Branch bare = tree.Branches.First(branch => FruitOn(branch) == null);
        // A fruit hung here by calling SpawnFruit directly starts its blend later than the fruit
        // from the button.
        bare.SpawnFruit(tree.Fruit4Prefab);
        GameObject second = FruitOn(bare);
        Run(2);
        // At the same moment the two fruits show different colours, so each one keeps its own step
        // in the blend.
        Assert.Equal(new Color(0.5f, 0, 1), ColourOf(first));
        Assert.Equal(new Color(1, 0, 1), ColourOf(second));
    }

    [Fact]
    public void AGrowthExplosionIsGoneDestorytimeSecondsLater()
    {
        Run(15);
        GameObject effect = tree.growthExplosionSpawnLoc.transform.GetChild(0).gameObject;
        float destorytime = tree.growthExplosionPrefab.transform.GetComponent<ParticleDestroy>().destorytime;
        // The explosion spawns at 15 s. After destorytime - 0.5 more seconds it still exists, and
        // one more half-second frame reaches its due time.
        Run(destorytime - 0.5f);
        Assert.True(effect);
        Run(0.5f);
        Assert.False(effect);
        // Only the spawned copy was queued for Destroy, so the prefab still tests true.
        Assert.True(tree.growthExplosionPrefab);
    }
}
