// Stand-in for the LimbHacker sprite-slicing plug-in: severByPoint records each requested cut; nothing is sliced.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LimbHacker
{
    public class Cut
    {
        public GameObject target;
        public Vector2 point;
    }

    public static readonly LimbHacker instance = new LimbHacker();

    // Every cut requested so far, oldest first, readable by a test.
    public readonly List<Cut> cuts = new List<Cut>();

    public void severByPoint(GameObject target, Vector2 point)
    {
        Cut cut = new Cut();
        cut.target = target;
        cut.point = point;
        cuts.Add(cut);
    }
}
