/*
 * Serves as a static front end for spawning and removing objects. Prefabs that carry a
 * RecyclableGameObject are served from one ObjectPool per prefab, and those pools sit in a shared
 * static dictionary and are created on first use. Other prefabs go straight to Unity's Instantiate
 * and Destroy. Every public Instantiate overload funnels into instantiateGameObject, with flags
 * saying whether a parent and a worldPositionStays value were supplied. Destroy mirrors this: it
 * deactivates pooled objects through Shutdown so their pool can hand them out again.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[AddComponentMenu("Scripts/NonAttached/ObjectManager")]
[DisallowMultipleComponent]

public class ObjectManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by the RecyclableGameObject component on the prefab, so the ContainsKey check in
    /// GetObjectPool keeps one pool per distinct prefab while this dictionary lives.
    /// </summary>
    protected static Dictionary<RecyclableGameObject, ObjectPool> pools = new Dictionary<RecyclableGameObject, ObjectPool>();

    protected static ObscuredQuaternion DEFAULT_QUATERNION = Quaternion.identity;

    /// <summary>
    /// Pooled prefabs ignore both parent flags: the pool places the object at the given position
    /// and rotation under the pool's own transform.
    /// </summary>
    protected static GameObject instantiateGameObject(GameObject prefab,
                                                      ObscuredVector3 position,
                                                      ObscuredQuaternion rotation,
                                                      ObscuredBool using_the_parent_parameter,
                                                      Transform the_parent,
                                                      ObscuredBool using_world_position_stays_parameter,
                                                      ObscuredBool world_position_stays)
    {
        GameObject game_object = null;

        RecyclableGameObject recyclable_game_object = prefab.GetComponent<RecyclableGameObject>();

        if (recyclable_game_object != null)
        {
            ObjectPool pool = GetObjectPool(recyclable_game_object);

            game_object = pool.NextObject(position, rotation).gameObject;
        }
        else if (using_the_parent_parameter)
        {
            if (using_world_position_stays_parameter)
            {
                // Inside this class an unqualified Instantiate(prefab) binds to ObjectManager's
                // own one-argument overload, which re-enters this method; as the prefab has no
                // RecyclableGameObject, that call creates the copy through GameObject.Instantiate
                // with identity rotation before it is parented here.
                game_object = Instantiate(prefab);
                // No position or rotation argument is applied on this path; world_position_stays
                // decides whether the copy keeps its world pose or has its current values taken as
                // local to the parent.
                game_object.transform.SetParent(the_parent, world_position_stays);
            }
            else
            {
                game_object = Instantiate(prefab);
                // Parenting happens before the pose is set, so position and rotation end up in
                // world space whatever the parent's transform is.
                game_object.transform.SetParent(the_parent);
                game_object.transform.position = position;
                game_object.transform.rotation = rotation;
            }
        }
        else
        {
            game_object = GameObject.Instantiate(prefab, position, rotation);
        }
            
        return game_object;
    }

    /// <summary>
    /// Creates the pool lazily, on a new GameObject named after the prefab plus a suffix.
    /// ObjectPool.Awake runs during AddComponent and marks it DontDestroyOnLoad; prefab can be
    /// assigned afterwards because Awake never reads it.
    /// </summary>
    protected static ObjectPool GetObjectPool(RecyclableGameObject reference)
    {
        ObjectPool pool = null;

        if (pools.ContainsKey(reference))
        {
            pool = pools[reference];
        }
        else
        {
            GameObject pool_game_object = new GameObject(reference.gameObject.name + "ObjectPool");
            pool = pool_game_object.AddComponent<ObjectPool>();
            pool.prefab = reference;
            pools.Add(reference, pool);
        }

        return pool;
    }

    // =====================================================================================================================================================
    // Public methods.
    // =====================================================================================================================================================

    public static GameObject Instantiate(GameObject prefab)
    {
        return instantiateGameObject(prefab, default(ObscuredVector3), DEFAULT_QUATERNION, false, null, false, true);
    }

    public static GameObject Instantiate(GameObject prefab, Transform the_parent)
    {
        return instantiateGameObject(prefab, default(ObscuredVector3), DEFAULT_QUATERNION, true, the_parent, false, true);
    }

    public static GameObject Instantiate(GameObject prefab, Transform the_parent, ObscuredBool world_position_stays)
    {
        return instantiateGameObject(prefab, default(ObscuredVector3), DEFAULT_QUATERNION, true, the_parent, true, world_position_stays);
    }

    public static GameObject Instantiate(GameObject prefab, ObscuredVector3 position)
    {
        return instantiateGameObject(prefab, position, DEFAULT_QUATERNION, false, null, false, true);
    }

    public static GameObject Instantiate(GameObject prefab, ObscuredVector3 position, Transform the_parent)
    {
        return instantiateGameObject(prefab, position, DEFAULT_QUATERNION, true, the_parent, false, true);
    }

    public static GameObject Instantiate(GameObject prefab, ObscuredVector3 position, ObscuredQuaternion rotation)
    {
        return instantiateGameObject(prefab, position, rotation, false, null, false, true);
    }

    public static GameObject Instantiate(GameObject prefab, ObscuredVector3 position, ObscuredQuaternion rotation, Transform the_parent)
    {
        return instantiateGameObject(prefab, position, rotation, true, the_parent, false, true);
    }

    /// <summary>
    /// Pooled objects are only deactivated and stay in their pool's list, where NextObject finds
    /// them again; everything else is destroyed by Unity.
    /// </summary>
    public static void Destroy(GameObject game_object)
    {
        RecyclableGameObject recyclable_game_object = game_object.GetComponent<RecyclableGameObject>();

        if (recyclable_game_object != null)
        {
            recyclable_game_object.Shutdown();
        }
        else
        {
            GameObject.Destroy(game_object);
        }
    }

    /// <summary>
    /// Deactivates every instance in every known pool; the dictionary and the pool lists keep all
    /// their entries.
    /// </summary>
    public static void shutDownPools()
    {
        foreach (KeyValuePair<RecyclableGameObject, ObjectPool> pool_pair in pools)
        {
            shutDownPool(pool_pair.Value);
        }
    }

    public static void shutDownPool(ObjectPool pool)
    {
        foreach (RecyclableGameObject recyclable_game_object in pool.recyclable_game_objects)
        {
            // Unity's overloaded null comparison reports destroyed objects as null, so those
            // entries are skipped.
            if (recyclable_game_object != null)
            {
                recyclable_game_object.Shutdown();
            }
        }
    }

    /// <summary>
    /// Only an empty dictionary is swapped in; the next request for any prefab builds a new pool
    /// object.
    /// </summary>
    public static void cleanThePool()
    {
        pools = new Dictionary<RecyclableGameObject, ObjectPool>();
    }
}
