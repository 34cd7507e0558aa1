/*
 * Holds the instances of one recyclable prefab under a persistent GameObject and hands them out.
 * NextObject reuses the first inactive instance and moves it to the requested pose. Only when
 * every instance is active does it instantiate a new one, and in either case Restart reactivates
 * the result.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[AddComponentMenu("Scripts/NonAttached/ObjectPool")]
[DisallowMultipleComponent]

public class ObjectPool : MonoBehaviour
{
    public RecyclableGameObject prefab;
    public List<RecyclableGameObject> recyclable_game_objects = new List<RecyclableGameObject>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    protected RecyclableGameObject CreateInstance(ObscuredVector3 position, ObscuredQuaternion rotation)
    {
        RecyclableGameObject pool_object = Instantiate(prefab, position, rotation);
        // New instances are parented under the pool object, which survives scene loads.
        pool_object.transform.parent = transform;

        recyclable_game_objects.Add(pool_object);

        return pool_object;
    }

    public RecyclableGameObject NextObject(ObscuredVector3 position, ObscuredQuaternion rotation)
    {
        RecyclableGameObject result = null;

        foreach(RecyclableGameObject potential_recyclable_game_object in recyclable_game_objects)
        {
            // activeSelf is the flag Shutdown clears, so an inactive entry is one that has been
            // handed back.
            if(!potential_recyclable_game_object.gameObject.activeSelf)
            {
                result = potential_recyclable_game_object;
                result.transform.position = position;
                result.transform.rotation = rotation;
                break;
            }
        }

        if(result == null)
        {
            result = CreateInstance(position, rotation);
        }
        result.Restart();
        return result;
    }
}
