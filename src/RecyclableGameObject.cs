/*
 * Marks a GameObject as poolable and relays the pool lifecycle to its other components. Awake
 * caches each MonoBehaviour on the same object that implements RecyclableInterface. Restart and
 * Shutdown toggle the object's active state and then call the matching method on every cached
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/NonAttached/RecyclableGameObject")]
public class RecyclableGameObject : MonoBehaviour
{
    protected List<RecyclableInterface> recycle_components;
    
    private void Awake()
    {
        MonoBehaviour[] attached_components = GetComponents<MonoBehaviour>();
        recycle_components = new List<RecyclableInterface>();

        foreach (MonoBehaviour component in attached_components)
        {
            if (component is RecyclableInterface)
            {
                recycle_components.Add(component as RecyclableInterface);
            }
        }
    }

    public void Restart()
    {
        // Activation comes first, so the components are restarted on an active object.
        gameObject.SetActive(true);
        foreach (RecyclableInterface component in recycle_components)
        {
            component.Restart();
        }
    }

    public void Shutdown()
    {
        gameObject.SetActive(false);
        foreach (RecyclableInterface component in recycle_components)
        {
            component.Shutdown();
        }
    }
}
