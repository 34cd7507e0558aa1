// Stand-in for the Anima2D plug-in's SpriteMeshInstance component (a skinned sprite renderer):
// holds its sorting layer and order; draws nothing.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder = 0;
    }
}
