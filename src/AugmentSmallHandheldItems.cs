/*
 * Shrinks the handheld item of every character in GameMode.character_scripts once, on the first
 * Update after the augment becomes active. The is_done latch keeps the division by scale_value
 * from repeating each frame, and the other overrides only forward to AugmentObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;


#pragma warning disable 1633 // Disable unrecognized pragma warning.
#pragma warning disable 0162 // Unreachable code.


public class AugmentSmallHandheldItems : AugmentObject
{
    /// <summary>
    /// Set on the first active Update and never cleared here, so deactivating and activating again
    /// does not scale the items a second time.
    /// </summary>
    private ObscuredBool is_done;
    /// <summary>
    /// Each scale component is divided by this, so an item at (1, 1, 1) becomes about (0.74, 0.74,
    /// 0.74).
    /// </summary>
    private ObscuredFloat scale_value = 1.35f;


    public override void Awake()
    {
        base.Awake();
    }


    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }


    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (is_active && !is_done)
        {
            is_done = true;

            foreach (Character_ShootingType shooting_script in GameMode.character_scripts)
            {
                // A negative x scale on the character means it is mirrored; this branch negates
                // the divided x, so an item x of 1 becomes about -0.74.
                if (shooting_script.transform.localScale.x < 0)
                {
                    shooting_script.handheld_item_script.transform.localScale = new Vector3(-(shooting_script.handheld_item_script.transform.localScale.x / scale_value),
                                                                                           (shooting_script.handheld_item_script.transform.localScale.y / scale_value),
                                                                                           (shooting_script.handheld_item_script.transform.localScale.z / scale_value));
                }
                else
                {
                    shooting_script.handheld_item_script.transform.localScale = new Vector3((shooting_script.handheld_item_script.transform.localScale.x / scale_value),
                                                                                           (shooting_script.handheld_item_script.transform.localScale.y / scale_value),
                                                                                           (shooting_script.handheld_item_script.transform.localScale.z / scale_value));
                }
            }
        }
    }


    public override void OnEnable()
    {
        base.OnEnable();
    }


    public override void OnDisable()
    {
        base.OnDisable();
    }


    public override void activateAugment()
    {
        base.activateAugment();
    }


    public override void deactivateAugment()
    {
        base.deactivateAugment();
    }
}
