using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;


#pragma warning disable 1633 // Disable unrecognized pragma warning.
#pragma warning disable 0162 // Unreachable code.


/// <summary>
/// Base for power-ups. The whole game object survives scene loads, so an augment stays alive until
/// destroyAugment or a subclass destroys it.
/// </summary>
public class AugmentObject : MonoBehaviour
{
    public System.DateTime activation_datetime;
    public ObscuredBool is_active;


    public virtual void Awake()
    {
        // The destroy on load must protect both the actual augment and its game object containter.
        DontDestroyOnLoad(gameObject);
    }


    // Start is called before the first frame update
    public virtual void Start()
    {
        Debug.Log("Created " + name + " object");
    }


    // Update is called once per frame
    public virtual void Update()
    {

    }


    public virtual void FixedUpdate()
    {

    }


    public virtual void OnEnable()
    {

    }


    public virtual void OnDisable()
    {

    }


    /// <summary>
    /// Only raises the flag; subclasses poll is_active in Update to apply their effect.
    /// </summary>
    public virtual void activateAugment()
    {
        this.is_active = true;
    }


    public virtual void deactivateAugment()
    {
        this.is_active = false;
    }


    public virtual void destroyAugment()
    {
        // Destroys the container object, which also removes this component and any siblings on it.
        Destroy(gameObject);
    }


    public void startLastRun()
    {

    }
}
