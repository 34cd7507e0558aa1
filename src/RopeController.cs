/*
 * Grows and shrinks a 2D rope between rope_start and rope_end by adding or removing hinge-jointed
 * segments. rope_segments starts with the scene's own segment. Each new segment is a copy of that
 * segment, parented under a generated rope object and hinged to the segment that was last in the
 * list. FixedUpdate adds a segment when the ends are farther apart than the segments cover, and
 * pins the last segment to rope_end. LateUpdate removes the last segment when the ends are closer.
 * Update applies tightness as every segment's mass.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class RopeController : MonoBehaviour {
    protected GameObject rope;
    [SerializeField]
    protected Transform rope_start;
    [SerializeField]
    protected SpriteRenderer rope_graphics;
    [SerializeField]
    protected GameObject rope_segment;
    /// <summary>
    /// Subtracted from each segment's sprite height when working out how far the segments reach, so
    /// segments are counted as overlapping by this amount.
    /// </summary>
    [Range(0, 0.5f)]
    [SerializeField]
    protected float length;
    public Transform rope_end;

    protected List<GameObject> rope_segments = new List<GameObject>();

    /// <summary>
    /// Point on the previous segment that each new hinge connects to, in that segment's local
    /// space.
    /// </summary>
    protected ObscuredFloat anchor_offset = (-0.0052f);
    [Range(0.5f, 5)]
    [SerializeField]
    protected float tightness = 0.5f;

    ////////////////////////////////////////////////////////////////////////////////
    // INITIALIZATION //////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start() {
        rope_segments.Add(rope_segment);
        // Empty container named after rope_end. Every added segment is parented to it, while the
        // first segment stays where it is.
        rope = new GameObject(rope_end.name + "Rope");
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // FixedUpdate is called every fixed framerate frame
    void FixedUpdate() {
        // Coverage is (sprite height minus length) times the segment count. With height 0.3,
        // length 0.1 and 3 segments, coverage is 0.6, so ends 0.7 apart add one segment. Only one
        // segment is added per step, so a sudden long gap fills over several steps.
        if (Vector2.Distance(rope_start.transform.position, rope_end.transform.position) > ((rope_graphics.bounds.size.y - length) * rope_segments.Count)) {
            GameObject new_rope_segment = (GameObject)Instantiate(rope_segment, rope.transform);
            new_rope_segment.GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(0, anchor_offset);
            new_rope_segment.GetComponent<HingeJoint2D>().connectedBody = rope_segments[rope_segments.Count - 1].GetComponent<Rigidbody2D>();
            new_rope_segment.GetComponent<HingeJoint2D>().enabled = true;
            rope_segments.Add(new_rope_segment);
        }
        // Setting the last rigidbody's position directly keeps the free end at rope_end each step,
        // and the hinges pull the rest along.
        rope_segments[rope_segments.Count - 1].GetComponent<Rigidbody2D>().position = new Vector2(rope_end.position.x, rope_end.position.y);
    }

    // Update is called once per frame
    void Update() {
        foreach (GameObject segment in rope_segments) {
            // Mass is reapplied every frame, so changing tightness at runtime takes effect on all
            // segments.
            segment.GetComponent<Rigidbody2D>().mass = tightness;
        }
    }

    void LateUpdate() {
        /* don't destroy the last segment when there is only more than 1 segment, when there is only not more than 1 segment we can't destroy the only one that is remaining*/
        if (Vector2.Distance(rope_start.transform.position, rope_end.transform.position) < ((rope_graphics.bounds.size.y - length) * rope_segments.Count) && rope_segments[rope_segments.Count - 1] != rope_segment) {
            Destroy(rope_segments[rope_segments.Count - 1]);
            // Each added segment is a distinct instance, so removing by reference drops exactly
            // the last entry.
            rope_segments.Remove(rope_segments[rope_segments.Count - 1]);
        }
    }
}
