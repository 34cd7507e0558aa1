// Stand-in for Unity Standard Assets' ColorCorrectionCurves image effect: a component that can be
// enabled or disabled; applies no colour correction.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour
    {
    }
}
