/*
 * Picks the scene to load for a game mode by a weighted random choice, first among pools and then
 * among the scenes in the chosen pool. Survival pools are built from the scene inventory and hold
 * only owned scenes. Versus, junk shooting and puppet masters each get one fixed pool containing
 * one scene. Every weighted pick halves the winner's weight and spreads the other half over the
 * rest, so recent picks become less likely. For survival, when demo scenes exist, a demo scene is
 * slipped in after every three or four survival picks.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class RandomSceneManager
{
    public static RandomSceneManager RANDOM_SCENE_MANAGER;

    /// <summary>
    /// Being a struct, every copy shares the scene_selections array, so scene weight changes made
    /// through any copy persist; a pool_weight change persists only when made on the array element
    /// itself.
    /// </summary>
    public struct SceneSelectionPool
    {
        /// <summary>
        /// Weight given at construction; resetWeights restores pool_weight to it.
        /// </summary>
        ObscuredInt original_weight;

        public ObscuredString pool_name;
        public ObscuredInt pool_weight;
        public SceneSelection[] scene_selections;

        public SceneSelectionPool(ObscuredString the_pool_name, ObscuredInt the_pool_weight, SceneSelection[] the_scene_selections)
        {
            original_weight = the_pool_weight;
            pool_name = the_pool_name;
            pool_weight = the_pool_weight;
            scene_selections = the_scene_selections;
        }

        /// <summary>
        /// Scene weights are reset in place through the shared array, so even on a copy of the pool
        /// they reach the stored data, while pool_weight changes only on the instance it is called
        /// on.
        /// </summary>
        public void resetWeights()
        {
            pool_weight = original_weight;
            for (ObscuredInt i = 0; i < scene_selections.Length; ++i)
            {
                scene_selections[i].resetWeight();
            }
        }
    }
    public struct SceneSelection
    {
        /// <summary>
        /// Construction weight that resetWeight restores once picks have shifted scene_weight.
        /// </summary>
        ObscuredInt original_weight;

        public ObscuredString scene_name;
        public ObscuredInt scene_weight;

        public SceneSelection(ObscuredString the_scene_name, ObscuredInt the_scene_weight)
        {
            original_weight = the_scene_weight;
            scene_name = the_scene_name;
            scene_weight = the_scene_weight;
        }

        public void resetWeight()
        {
            scene_weight = original_weight;
        }
    }

    /// <summary>
    /// Survival picks left before the next demo scene; starting at 0 makes the first survival pick
    /// taken while demo scenes exist a demo scene.
    /// </summary>
    protected ObscuredInt rounds_remaining_until_demo_scene = 0;

    protected SceneSelectionPool[] survival_scene_selection_pools;
    protected SceneSelectionPool[] versus_scene_selection_pools;
    protected SceneSelectionPool[] junk_shooting_selection_pools;
    protected SceneSelectionPool[] puppet_masters_selection_pools;

    /// <summary>
    /// Sum of the survival pool weights, taken once in initializeManager;
    /// getRandomScenePoolByWeight draws against it whichever array it is given.
    /// </summary>
    protected ObscuredInt total_pool_weight;

    public RandomSceneManager()
    {
        initializeManager();
    }

    /// <summary>
    /// Tutorial shares the survival path. Demo cycle example: the counter is 0, so a demo scene is
    /// chosen and the counter is set to 3 (int Random.Range excludes its max, so 3 or 4). The next
    /// three calls step it 3→2→1→0 and pick survival scenes, and the call after that sees 0 and
    /// yields a demo again.
    /// </summary>
    public ObscuredString getSceneStringPseudoRandomly(GameMode.GameModeType game_mode_type)
    {
        SceneSelection selection;
        switch (game_mode_type)
        {
            case GameMode.GameModeType.Survival:
            case GameMode.GameModeType.Tutorial:
                ObscuredInt demo_scenes_count = DemoItemInventory.demo_scenes.Count;
                if (demo_scenes_count > 0)
                {
                    if (rounds_remaining_until_demo_scene < 1)
                    {
                        rounds_remaining_until_demo_scene = Random.Range(3, 5);
                        selection = new SceneSelection();
                        // Chooses one demo scene uniformly by index into a list snapshot of the
                        // demo collection; the resulting selection holds only a name.
                        System.Random rand = new System.Random();
                        selection.scene_name = DemoItemInventory.demo_scenes.ToList()[rand.Next(demo_scenes_count)].Value.clean_name;
                    }
                    else
                    {
                        --rounds_remaining_until_demo_scene;
                        selection = getRandomSceneByWeight(survival_scene_selection_pools);
                    }
                }
                else
                {
                    selection = getRandomSceneByWeight(survival_scene_selection_pools);
                }
                break;
            case GameMode.GameModeType.LocalVersus:
            case GameMode.GameModeType.BluetoothVersus:
            case GameMode.GameModeType.WifiVersus:
            case GameMode.GameModeType.OnlineVersus:
                selection = getRandomSceneByWeight(versus_scene_selection_pools);
                break;
            case GameMode.GameModeType.JunkShooting:
                selection = getRandomSceneByWeight(junk_shooting_selection_pools);
                break;
            case GameMode.GameModeType.PuppetMasters:
                selection = getRandomSceneByWeight(puppet_masters_selection_pools);
                break;
            default:
                // Unlisted modes log an error and fall back to the main menu scene name.
                Debug.LogError("No scene pool has been created for " + game_mode_type + " Returning to main menu (RandomSceneManager:getSceneStringPseudoRandomly)");
                selection = new SceneSelection("NewMainMenu", 1);
                break;
        }

        return selection.scene_name;
    }

    /// <summary>
    /// Same logic as the overload above, keyed on NewGameMode's enum; only Survival takes the demo
    /// path here.
    /// </summary>
    public ObscuredString getSceneStringPseudoRandomly(NewGameMode.GameModeType game_mode_type)
    {
        SceneSelection selection;
        switch (game_mode_type)
        {
            case NewGameMode.GameModeType.Survival:
                ObscuredInt demo_scenes_count = DemoItemInventory.demo_scenes.Count;
                if (demo_scenes_count > 0)
                {
                    if (rounds_remaining_until_demo_scene < 1)
                    {
                        rounds_remaining_until_demo_scene = Random.Range(3, 5);
                        selection = new SceneSelection();
                        System.Random rand = new System.Random();
                        selection.scene_name = DemoItemInventory.demo_scenes.ToList()[rand.Next(demo_scenes_count)].Value.clean_name;
                    }
                    else
                    {
                        --rounds_remaining_until_demo_scene;
                        selection = getRandomSceneByWeight(survival_scene_selection_pools);
                    }
                }
                else
                {
                    selection = getRandomSceneByWeight(survival_scene_selection_pools);
                }
                break;
            case NewGameMode.GameModeType.LocalVersus:
            case NewGameMode.GameModeType.BluetoothVersus:
            case NewGameMode.GameModeType.WifiVersus:
            case NewGameMode.GameModeType.OnlineVersus:
                selection = getRandomSceneByWeight(versus_scene_selection_pools);
                break;
            case NewGameMode.GameModeType.JunkShooting:
                selection = getRandomSceneByWeight(junk_shooting_selection_pools);
                break;
            case NewGameMode.GameModeType.PuppetMasters:
                selection = getRandomSceneByWeight(puppet_masters_selection_pools);
                break;
            default:
                Debug.LogError("No scene pool has been created for " + game_mode_type + " Returning to main menu (RandomSceneManager:getSceneStringPseudoRandomly)");
                selection = new SceneSelection("NewMainMenu", 1);
                break;
        }

        return selection.scene_name;
    }

    /// <summary>
    /// Two-stage weighted pick. Single-entry arrays skip the weighted helpers, which divide by
    /// count minus one. Each stage reads index 0 directly otherwise, so each needs at least one
    /// entry.
    /// </summary>
    public SceneSelection getRandomSceneByWeight(SceneSelectionPool[] scene_selection_pools)
    {
        SceneSelectionPool pool;
        if (scene_selection_pools.Length > 1)
        {
            pool = getRandomScenePoolByWeight(scene_selection_pools);
        }
        else
        {
            pool = scene_selection_pools[0];
        }

        SceneSelection selection;
        if (pool.scene_selections.Length > 1)
        {
            // pool is a copy, but its scene_selections array is shared, so the weight shift made
            // by getRandomSceneByWeightAndPool lands in the manager's stored pools.
            selection = getRandomSceneByWeightAndPool(pool);
        }
        else
        {
            selection = pool.scene_selections[0];
        }

        return selection;
    }

    /// <summary>
    /// Roulette selection: draw from 1 to total_pool_weight, then subtract pool weights in order
    /// until the draw is zero or less. Example: weights 50, 30, 20 and a draw of 65 give 65−50=15
    /// and 15−30=−15, so the second pool wins. If the weights run out first, pool 0 is returned.
    /// </summary>
    public SceneSelectionPool getRandomScenePoolByWeight(SceneSelectionPool[] scene_selection_pools)
    {
        ObscuredInt chosen_pool = Random.Range(1, total_pool_weight + 1);
        for (ObscuredInt scene_pool = 0; scene_pool < scene_selection_pools.Length; ++scene_pool)
        {
            chosen_pool -= scene_selection_pools[scene_pool].pool_weight;
            if (chosen_pool <= 0)
            {
                // The winner keeps half its weight plus the remainder, and the other half is split
                // evenly among the other pools. Example with three pools and a winner at 30: half
                // is 15 and each share is 15/2=7 with remainder 1, so the winner becomes 16 and
                // each other pool gains 7, keeping the sum at 30. An odd weight loses one unit in
                // the halving.
                ObscuredInt scene_pool_weight = scene_selection_pools[scene_pool].pool_weight / 2;
                ObscuredInt weight_distribute_count = scene_selection_pools.Length - 1;
                ObscuredInt weight_distribution_per_scene = scene_pool_weight / weight_distribute_count;
                ObscuredInt weight_remainder = scene_pool_weight % weight_distribute_count;

                scene_selection_pools[scene_pool].pool_weight = scene_pool_weight + weight_remainder;

                for (ObscuredInt pool = 0; pool < scene_selection_pools.Length; ++pool)
                {
                    // Other pools are recognised by name, so a pool that shares the winner's
                    // pool_name gets no share.
                    if (scene_selection_pools[scene_pool].pool_name != scene_selection_pools[pool].pool_name)
                    {
                        // Writing through the array index changes the stored struct rather than a
                        // copy, so the shift carries into later calls.
                        scene_selection_pools[pool].pool_weight += weight_distribution_per_scene;
                    }
                }

                return scene_selection_pools[scene_pool];
            }
        }

        return scene_selection_pools[0];
    }

    /// <summary>
    /// Uses the same roulette and halving as getRandomScenePoolByWeight, but the total is re-summed
    /// on each call, so the draw range follows every earlier shift. It needs at least two scenes.
    /// </summary>
    public SceneSelection getRandomSceneByWeightAndPool(SceneSelectionPool selection_pool)
    {
        SceneSelection chosenScene = selection_pool.scene_selections[0];
        ObscuredInt total_weight = totalWeightOfScenes(selection_pool);
        ObscuredInt random_scene = Random.Range(1, total_weight + 1);
        for (ObscuredInt scene = 0; scene < selection_pool.scene_selections.Length; ++scene)
        {
            random_scene -= selection_pool.scene_selections[scene].scene_weight;
            if (random_scene <= 0)
            {
                ObscuredInt scene_weight = selection_pool.scene_selections[scene].scene_weight / 2;
                ObscuredInt weight_distribute_count = selection_pool.scene_selections.Length - 1;
                ObscuredInt weight_distribution_per_scene = scene_weight / weight_distribute_count;
                ObscuredInt weight_remainder = scene_weight % weight_distribute_count;

                selection_pool.scene_selections[scene].scene_weight = scene_weight + weight_remainder;

                for (ObscuredInt i = 0; i < selection_pool.scene_selections.Length; ++i)
                {
                    // Matched by scene_name, so entries that share the winner's name get no share.
                    if (selection_pool.scene_selections[scene].scene_name != selection_pool.scene_selections[i].scene_name)
                    {
                        selection_pool.scene_selections[i].scene_weight += weight_distribution_per_scene;
                    }
                }

                return selection_pool.scene_selections[scene];
            }
        }

        // Reached only if subtracting every weight leaves the draw above zero.
        return chosenScene;
    }

    public ObscuredInt totalWeightOfScenes(SceneSelectionPool selection_pool)
    {
        ObscuredInt total_weight = 0;
        for (ObscuredInt scene = 0; scene < selection_pool.scene_selections.Length; ++scene)
        {
            total_weight += selection_pool.scene_selections[scene].scene_weight;
        }

        return total_weight;
    }

    /// <summary>
    /// Uniform alternative that ignores weights and leaves them unchanged; int Random.Range(0,
    /// Length) always yields a valid index for a non-empty array.
    /// </summary>
    public SceneSelectionPool getRandomScenePool(SceneSelectionPool[] scene_selection_pools)
    {
        SceneSelectionPool selection;

        ObscuredInt random_pool = Random.Range(0, scene_selection_pools.Length);
        selection = scene_selection_pools[random_pool];

        return selection;
    }

    public SceneSelection getRandomSceneFromScenePool(SceneSelectionPool selection_pool)
    {
        SceneSelection selection;

        ObscuredInt random_scene = Random.Range(0, selection_pool.scene_selections.Length);
        selection = selection_pool.scene_selections[random_scene];

        return selection;
    }

    /// <summary>
    /// Chooses a uniform pool and then a uniform scene, so a scene's chance falls as more scenes
    /// share its pool.
    /// </summary>
    public SceneSelection getRandomScene(SceneSelectionPool[] scene_selection_pools)
    {
        SceneSelectionPool selection_pool = getRandomScenePool(scene_selection_pools);
        SceneSelection selection = getRandomSceneFromScenePool(selection_pool);

        return selection;
    }

    /// <summary>
    /// Must run before any pick: it builds every pool array, then totals only the survival pool
    /// weights.
    /// </summary>
    public void initializeManager()
    {
        total_pool_weight = 0;
        fetchSceneSelectionPools();

        for (ObscuredInt pool = 0; pool < survival_scene_selection_pools.Length; ++pool)
        {
            total_pool_weight += survival_scene_selection_pools[pool].pool_weight;
        }
    }

    /// <summary>
    /// Each inventory pool definition keeps only the scenes whose name is a key of owned_scenes,
    /// storing their clean_name and weight. A pool with no owned scenes is dropped, so the survival
    /// array can end up empty.
    /// </summary>
    public void fetchSceneSelectionPools()
    {
        List<SceneSelectionPool> scene_pools = new List<SceneSelectionPool>();
        foreach(KeyValuePair<ObscuredString, SceneInventory.ScenePoolDefinition> pool_definition_pair in SceneInventory.scene_pool_definitions)
        {
            List<SceneSelection> scene_selections = new List<SceneSelection>();
            foreach (SceneInventory.SceneDefinition scene_definition in pool_definition_pair.Value.scene_definitions)
            {
                if (SceneInventory.owned_scenes.ContainsKey(scene_definition.name))
                {
                    SceneSelection scene_selection = new SceneSelection(scene_definition.clean_name, scene_definition.weight);
                    scene_selections.Add(scene_selection);
                }
            }

            if (scene_selections.Count > 0)
            {
                SceneSelectionPool scene_pool = new SceneSelectionPool(pool_definition_pair.Value.clean_name,
                                                                      pool_definition_pair.Value.weight,
                                                                      scene_selections.ToArray());
                scene_pools.Add(scene_pool);
            }
        }
        survival_scene_selection_pools = scene_pools.ToArray();

        // The remaining modes get one fixed pool holding one scene each, so their picks always
        // take the single-entry branches and never shift weights.
        versus_scene_selection_pools = new SceneSelectionPool[] {
            new SceneSelectionPool( "Basement",
                                    100,
                                    new SceneSelection[] {
                                        new SceneSelection( "Basement", 100 )
                                    }
            )
        };

        junk_shooting_selection_pools = new SceneSelectionPool[] {
            new SceneSelectionPool( "Warehouse",
                                    100,
                                    new SceneSelection[] {
                                        new SceneSelection( "Warehouse", 100 )
                                    }
            )
        };

        puppet_masters_selection_pools = new SceneSelectionPool[] {
            new SceneSelectionPool( "Theater",
                                    100,
                                    new SceneSelection[] {
                                        new SceneSelection( "Theater", 100 )
                                    }
            )
        };
    }
}
