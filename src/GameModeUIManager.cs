/*
 * Base for per-mode UI managers; Start and the raycast-blocker hooks do nothing unless a subclass
 * overrides them.
 */
using UnityEngine;

public class GameModeUIManager : MonoBehaviour
{
    [HideInInspector]
    public GameObject raycast_blocker_ui;
    public virtual void Start()
    {        
    }
    
    public virtual void activateRaycastBlocker()
    {
    }
    
    public virtual void deactivateRaycastBlocker()
    {
    }
}
