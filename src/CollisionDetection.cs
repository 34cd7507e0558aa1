/*
 * Relays Unity's 2D collision and trigger callbacks from this object to a
 * MultipartCollider2DInterface handler, passing its own gameObject so the handler can tell which
 * part was touched. The handler can be set in the inspector, injected with setParentScript, or
 * looked up on parent_object, which defaults to the hierarchy root. Each callback resolves a
 * missing handler before forwarding.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

public class CollisionDetection : MonoBehaviour
{
    public MultipartCollider2DInterface parent_script;
    public GameObject parent_object;

    void Awake()
    {
        // The root and its handler are filled in only when parent_object is unassigned; if
        // parent_object was set in the inspector, the handler lookup waits for
        // findParentScriptIfMissing at the first callback.
        if (parent_object == null)
        {
            parent_object = transform.root.gameObject;
            if (parent_script == null)
            {
                if (parent_object.GetComponent<MultipartCollider2DInterface>() != null)
                {
                    parent_script = parent_object.GetComponent<MultipartCollider2DInterface>();
                }
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision_2d)
    {
        findParentScriptIfMissing();
        parent_script.handleCollisionEnter2D(collision_2d, gameObject);
    }

    public void OnTriggerEnter2D(Collider2D collider_2d)
    {
        findParentScriptIfMissing();
        parent_script.handleTriggerEnter2D(collider_2d, gameObject);
    }

    public void OnCollisionStay2D(Collision2D collision_2d)
    {
        findParentScriptIfMissing();
        parent_script.handleCollisionStay2D(collision_2d, gameObject);
    }

    public void OnTriggerStay2D(Collider2D collider_2d)
    {
        findParentScriptIfMissing();
        parent_script.handleTriggerStay2D(collider_2d, gameObject);
    }

    public void OnCollisionExit2D(Collision2D collision_2d)
    {
        findParentScriptIfMissing();
        parent_script.handleCollisionExit2D(collision_2d, gameObject);
    }

    public void OnTriggerExit2D(Collider2D collider_2d)
    {
        findParentScriptIfMissing();
        parent_script.handleTriggerExit2D(collider_2d, gameObject);
    }

    public void setParentScript(MultipartCollider2DInterface _parent)
    {
        parent_script = _parent;
    }

    /// <summary>
    /// With neither a handler nor a parent object there is nothing to search, so it throws.
    /// Otherwise it reads the handler from parent_object's components.
    /// </summary>
    public void findParentScriptIfMissing()
    {
        if(parent_script == null)
        {
            if(parent_object == null)
            {
                Debug.Log(transform.parent.root.name);
                throw new System.Exception("parent_script and parent_object are both null (CollisionDetection:findParentScriptIfMissing)");
            }
            parent_script = parent_object.GetComponent<MultipartCollider2DInterface>();
        }
    }
}
