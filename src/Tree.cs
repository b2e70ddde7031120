/*
 * Grows a tree made of Branch instances and scatters fruit over it. Grow raises the level and
 * spawns an effect scaled to the level. It also gives each branch in FreshBranches one or two
 * children, and those children become the next FreshBranches, so only the newest tips extend.
 * Every branch created is also added to Branches, and each SpawnFruit method offers its prefab to
 * a random third of that list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using System;

public class Tree : MonoBehaviour
{
    
    public int currentgrowthLevel = 0;
    public const int maxgrowthLevel = 11;

    public Branch BranchPrefab;

    public GameObject Fruit1Prefab;
    public GameObject Fruit2Prefab;
    public GameObject Fruit3Prefab;
    public GameObject Fruit4Prefab;

    public GameObject growthExplosionSpawnLoc;
    public GameObject growthExplosionPrefab;


    public List<Branch> Branches = new List<Branch>();
    public List<Branch> FreshBranches = new List<Branch>();

    public void Grow()
    {
        // The lower bound is the current level, so the level only rises and stops at
        // maxgrowthLevel; at 11 it stays 11.
        currentgrowthLevel = Mathf.Clamp(currentgrowthLevel + 1, currentgrowthLevel, maxgrowthLevel);

        GameObject effect = Instantiate(growthExplosionPrefab, growthExplosionSpawnLoc.transform);

        // Scales the effect by the new level plus one, so reaching level 2 makes it three times
        // its prefab size.
        effect.transform.localScale *= (currentgrowthLevel + 1);

        List<Branch> nextbranch = new List<Branch>();
        foreach (Branch branch in FreshBranches)
        {
            // The integer Range gives 0 to 99, and values of 24 and up pass, so a branch forks 76%
            // of the time.
            if (Random.Range(0,100)+16.5f > 40)
            {
                //树枝伸出两个分支
                Vector3 spawnpos = branch.FruitSpawnLocation.transform.position;
                Quaternion spawnrot = branch.FruitSpawnLocation.transform.rotation;
                Branch subBranch = Instantiate(BranchPrefab, spawnpos, spawnrot, branch.transform);

                // The second child starts at the same tip but is tilted by -20 to 19 degrees on x
                // and z.
                Branch subBranch2 = Instantiate(BranchPrefab, spawnpos, spawnrot * Quaternion.Euler(Random.Range(-20, 20), 0, (Random.Range(-20, 20))) , branch.transform);


                Branches.Add(subBranch);
                Branches.Add(subBranch2);
                nextbranch.Add(subBranch);
                nextbranch.Add(subBranch2);
            }
            else
            {
                Vector3 spawnpos = branch.FruitSpawnLocation.transform.position;
                Quaternion spawnrot = branch.FruitSpawnLocation.transform.rotation;
                Branch subBranch = Instantiate(BranchPrefab, spawnpos, spawnrot, branch.transform);

                Branches.Add(subBranch);
                nextbranch.Add(subBranch);
            }
           
        }

        FreshBranches.Clear();
        FreshBranches = nextbranch;

    }


    public void SpawnFruit1()
    {
        
        var newList = Branches.OrderBy(x => Guid.NewGuid()).ToList();//打乱原数组的顺序
        // Integer division takes a third rounded down, so 10 branches get 3 tries and fewer than 3
        // get none; branches that already have fruit ignore the call.
        for (int i = 0;i < newList.Count / 3;i++)
        {
            newList[i].SpawnFruit(Fruit1Prefab);
        }
    }
    public void SpawnFruit2()
    {

        var newList = Branches.OrderBy(x => Guid.NewGuid()).ToList();//打乱原数组的顺序
        for (int i = 0; i < newList.Count / 3; i++)
        {
            newList[i].SpawnFruit(Fruit2Prefab);
        }
    }
    public void SpawnFruit3()
    {

        var newList = Branches.OrderBy(x => Guid.NewGuid()).ToList();//打乱原数组的顺序
        for (int i = 0; i < newList.Count / 3; i++)
        {
            newList[i].SpawnFruit(Fruit3Prefab);
        }
    }
    public void SpawnFruit4()
    {

        var newList = Branches.OrderBy(x => Guid.NewGuid()).ToList();//打乱原数组的顺序
        for (int i = 0; i < newList.Count / 3; i++)
        {
            newList[i].SpawnFruit(Fruit4Prefab);
        }
    }

}
