// Stand-in for the Anima2D plug-in's Bone2D component (a bone of a skinned sprite): a marker on
// the limbs that New_Projectile looks for.
using UnityEngine;

namespace Anima2D
{
    public class Bone2D : MonoBehaviour
    {
    }
}
