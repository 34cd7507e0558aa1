using UnityEngine;

//used for objects that are always active and dont need to be destroyed
public class DontDestroyOnLoad : MonoBehaviour {

    //called in the earliest procedural event
    void Awake()
    {
        // Unity keeps only root objects this way, so put this on a root.
        DontDestroyOnLoad(gameObject);
    }

}
