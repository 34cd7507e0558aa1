/*
 * Rotates the order of this object's children while shifting the object sideways by
 * automatic_adjustment_distance.
 */
using UnityEngine;

public class SomeBullshit: MonoBehaviour {

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat automatic_adjustment_distance;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown("1"))
        {
        }
        if (Input.GetKeyDown("2"))
        {
        }
    }

    void repositionLastChild()
    {
        // Children A, B, C become C, A, B and the object moves right by
        // automatic_adjustment_distance; repositionFirstChild does the reverse.
        transform.GetChild(transform.childCount - 1).SetAsFirstSibling();
        transform.localPosition += new Vector3(automatic_adjustment_distance, 0, 0);
    }
    void repositionFirstChild()
    {

        transform.GetChild(0).SetAsLastSibling();
        transform.localPosition -= new Vector3(automatic_adjustment_distance, 0, 0);
    }
}
