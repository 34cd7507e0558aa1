/*
 * Controls an item attached to a character. While enabled, it hides the listed objects. On detach
 * it unparents itself, pushes and spins its body, reveals those objects and switches its bodies
 * from kinematic to jointed dynamic physics. changeJoints can swap a fixed joint for an
 * angle-locked hinge.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class FashionItem : MonoBehaviour 
{
    [SerializeField]
    private GameObject[] objects_to_hide;

    public ObscuredBool can_be_detached = true; // Cannot be detached by bullet in this case
    public ObscuredBool can_be_shot_through; // Cannot give any points to shooting player and is taken as a normal rigidbody
    
    private void Awake()
    {
        // Copies the flag from the first FashionItem found under the root, which may be this one,
        // so every item under that root follows the first item's setting.
        can_be_detached = gameObject.transform.root.GetComponentInChildren<FashionItem>().can_be_detached;
    }

    // Masks FashionItem
    public void maskObjects(bool state)
    {
        foreach(GameObject obj in objects_to_hide)
        {
            if (obj != null)
            {
                // Masking deactivates each listed object and unmasking reactivates it; null
                // entries are skipped.
                obj.SetActive(!state);
            }
        }
    }

    // Sets mask
    public void OnEnable()
    {
        maskObjects(true);
    }

    // Sets unmask
    public void OnDisable()
    {
        maskObjects(false);
    }

    // Detaching from character, no script-controlled character's physics involved and dead
    public void detachFromCharacter(float force = 40.0f)
    {
        if (!can_be_detached) { return; }

        if (GetComponent<Rigidbody2D>())
        {
            transform.SetParent(null);

            // The force has zero x, since Vector3.up.x is 0, and a random y. With the default 40,
            // y lies between -40 and 40 and the torque between -8 and 8.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(Vector3.up.x, Random.Range(-force, force)));
            GetComponent<Rigidbody2D>().AddTorque(Random.Range(-force / 5, force / 5));
        }

        else if(GetComponentInChildren<Rigidbody2D>())
        {
            transform.SetParent(null);

            // Without a body of its own, the push goes to the first Rigidbody2D among its
            // children.
            GetComponentInChildren<Rigidbody2D>().AddForce(new Vector2(Vector3.up.x, Random.Range(-force, force)));
            GetComponentInChildren<Rigidbody2D>().AddTorque(Random.Range(-force / 5, force / 5));
        }

        maskObjects(false);
        changePhysics(true);

        // This runs after changePhysics has enabled the joints, so this item's own joint is turned
        // back off if its connected body's name contains Head or Neck.
        if (GetComponent<FixedJoint2D>())
        {
            if(GetComponent<FixedJoint2D>().connectedBody.name.Contains("Head") || GetComponent<FixedJoint2D>().connectedBody.name.Contains("Neck"))
            {
                GetComponent<FixedJoint2D>().enabled = false;
            }
        }

        if (GetComponent<HingeJoint2D>())
        {
            if(GetComponent<HingeJoint2D>().connectedBody.name.Contains("Head") || GetComponent<HingeJoint2D>().connectedBody.name.Contains("Neck"))
            {
                GetComponent<HingeJoint2D>().enabled = false;
            }
        }
    }

    // Change of physics eg. Enable ragdoll mode or disable it.
    private void changePhysics(bool state)
    {
        foreach(Rigidbody2D rigidbody_2d in GetComponentsInChildren<Rigidbody2D>())
        {
            // Enabling hinge joint
            if (rigidbody_2d.GetComponent<HingeJoint2D>())
            {
                rigidbody_2d.GetComponent<HingeJoint2D>().enabled = state;
            }

            // Enabling fixed joint
            if (rigidbody_2d.GetComponent<FixedJoint2D>())
            {
                rigidbody_2d.GetComponent<FixedJoint2D>().enabled = state;
            }

            // True makes the bodies dynamic with joints on; false makes them kinematic with joints
            // off.
            rigidbody_2d.isKinematic = !state;
        }
    }

    // Changing fixed joints to hinge joints, because of some bugs happening while in fixed joint (strange movement)
    public void changeJoints()
    {
        if (GetComponent<FixedJoint2D>())
        {
            FixedJoint2D fixed_joint_2d = GetComponent<FixedJoint2D>();

            HingeJoint2D hinge_joint_2d = gameObject.AddComponent<HingeJoint2D>();
            // Auto-configure is off so the copied connected anchor is kept, and equal zero limits
            // stop the hinge from rotating.
            hinge_joint_2d.autoConfigureConnectedAnchor = false;
            hinge_joint_2d.connectedBody = fixed_joint_2d.connectedBody;
            hinge_joint_2d.anchor = fixed_joint_2d.anchor;
            hinge_joint_2d.connectedAnchor = fixed_joint_2d.connectedAnchor;
            hinge_joint_2d.limits = new JointAngleLimits2D
            {
                min = 0,
                max = 0
            };
            hinge_joint_2d.useLimits = true;

            // Destroy takes effect at the end of the frame, so both joints exist until then.
            Destroy(fixed_joint_2d);
        }
    }
}
