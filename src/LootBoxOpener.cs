/*
 * Animates a loot box held shut by three chains that break one at a time, then opens the box and
 * switches to a content UI. Each chain part is a rigidbody. After a short delay, Update makes the
 * unbroken chains kinematic so they hold still. breakChain releases a chain's parts and marks that
 * chain opened, and breakNextChain calls it for chains 1, 2 and 3 in turn. Once chain 3 is opened,
 * Update plays the opening effects and, after a further delay in unscaled time, hands over to the
 * parent LootCrateUI, hides itself and shows the content UI.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LootBoxOpener : MonoBehaviour {
    [SerializeField]
    AudioClip chain_break_sound;
    [SerializeField]
    AudioClip loot_box_open_sound;
    [SerializeField]
    Animator animator;
    [SerializeField]
    ParticleSystem particle_system;
    public GameObject[] chain_1_parts;
    public GameObject[] chain_2_parts;
    public GameObject[] chain_3_parts;
    /// <summary>
    /// Set once the delayed freeze has run, so the freeze never repeats.
    /// </summary>
    ObscuredBool chains_frozen;
    /// <summary>
    /// Seconds of scaled time during which chain parts move freely under physics before the
    /// unopened ones are frozen.
    /// </summary>
    ObscuredFloat chain_freezer_delay = (1.5f);
    public ObscuredBool is_chain_1_opened;
    public ObscuredBool is_chain_2_opened;
    public ObscuredBool is_chain_3_opened;
    public ObscuredBool is_opened;
    [SerializeField]
    ObscuredFloat break_force;
    [SerializeField]
    GameObject ui_to_show;
    /// <summary>
    /// Guards the handover to the content UI so it happens once.
    /// </summary>
    ObscuredBool is_ui_shown;
    /// <summary>
    /// Counted down in unscaled time, so slow motion or a zero time scale does not stretch or halt
    /// it.
    /// </summary>
    ObscuredFloat ui_show_delay = (1f);

    /// <summary>
    /// These flags record which chains breakNextChain has already requested, separately from the
    /// is_chain_N_opened flags that breakChain sets.
    /// </summary>
    ObscuredBool chain_1_is_broke = (false);
    ObscuredBool chain_2_is_broke = (false);
    ObscuredBool chain_3_is_broke = (false);

    ////////////////////////////////////////////////////////////////////////////////
    // INITIALIZATION //////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Awake is called when the script instance is being loaded
    void Awake() {
        // Chains already marked opened when the object loads start hidden. Chain 3 is not checked
        // here, because its opened flag instead drives the opening in Update.
        if (is_chain_1_opened) {
            foreach (GameObject part_script in chain_1_parts) {
                part_script.SetActive(false);
            }
        }
        if (is_chain_2_opened) {
            foreach (GameObject part_script in chain_2_parts) {
                part_script.SetActive(false);
            }
        }
        // Replaces any inspector value with the first LootCrateContentUI under the root, inactive
        // ones included, so a hidden UI is still found. If none exists, reading .gameObject
        // throws.
        ui_to_show = transform.root.GetComponentInChildren<LootCrateContentUI>(true).gameObject;
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Update is called once per frame
    void Update() {
        if (!chains_frozen) {
            if (chain_freezer_delay > 0) {
                chain_freezer_delay -= Time.deltaTime;
            }
            else {
                if (!is_chain_1_opened) {
                    freezeChain(chain_1_parts);
                }
                if (!is_chain_2_opened) {
                    freezeChain(chain_2_parts);
                }
                if (!is_chain_3_opened) {
                    freezeChain(chain_3_parts);
                }
                chains_frozen = true;
            }
        }
        if (is_chain_3_opened) {
            // Called every frame after chain 3 opens; the is_opened guard in open() makes the
            // effects play once.
            open();
            if (!is_ui_shown) {
                if (ui_show_delay > 0) {
                    ui_show_delay -= Time.unscaledDeltaTime;
                }
                else {
                    // After SetActive(false) this object's Update stops running, so the handover
                    // happens in the single frame where the delay is used up.
                    GetComponentInParent<LootCrateUI>().openCrate();
                    gameObject.SetActive(false);
                    transform.SetAsFirstSibling();
                    ui_to_show.SetActive(true);
                    is_ui_shown = true;
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // CUSTOM FUNCTIONS ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    public void open() {
        if (is_opened) {
            return;
        }
        // The pitch is reset because breakChain leaves a random pitch on the same AudioSource.
        GetComponent<AudioSource>().pitch = 1;
        GetComponent<AudioSource>().PlayOneShot(loot_box_open_sound);
        animator.Play("LootBoxOpening");
        particle_system.Play();
        is_opened = true;
    }

    public void breakChain(GameObject[] chain_parts) {
        // A random pitch between 0.8 and 1.2 makes repeated chain breaks sound different.
        GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
        GetComponent<AudioSource>().PlayOneShot(chain_break_sound);
        foreach (GameObject part in chain_parts) {
            // Turning off kinematic hands the part back to physics, undoing any freeze from
            // freezeChain.
            part.GetComponent<Rigidbody>().isKinematic = false;
            // The integer Random.Range excludes its upper bound, so this is a coin flip: about
            // half the parts also get a push of 1000 on each axis.
            if (Random.Range(0, 2) == 0) {
                part.GetComponent<Rigidbody>().AddForce(1000, 1000, 1000);
            }
        }
        // Compares array references rather than contents, so only the exact arrays held in the
        // chain fields mark a chain as opened.
        if (chain_parts == chain_1_parts) {
            is_chain_1_opened = true;
        }
        if (chain_parts == chain_2_parts) {
            is_chain_2_opened = true;
        }
        if (chain_parts == chain_3_parts) {
            is_chain_3_opened = true;
        }
    }

    ObscuredFloat getRandomForce() {
        return (50);
    }

    /// <summary>
    /// Kinematic rigidbodies ignore gravity and forces, which pins the chain in place until
    /// breakChain releases it.
    /// </summary>
    void freezeChain(GameObject[] chain_parts) {
        foreach (GameObject part in chain_parts) {
            part.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// Each call breaks the first chain not yet requested, so three calls break chains 1, 2 and 3,
    /// and later calls do nothing. Breaking chain 3 is what leads Update to open the box.
    /// </summary>
    public void breakNextChain() {
        if (!chain_1_is_broke) {
            chain_1_is_broke = true;
            breakChain(chain_1_parts);
        }
        else if (!chain_2_is_broke) {
            chain_2_is_broke = true;
            breakChain(chain_2_parts);
        }
        else if (!chain_3_is_broke) {
            chain_3_is_broke = true;
            breakChain(chain_3_parts);
        }
    }
}
