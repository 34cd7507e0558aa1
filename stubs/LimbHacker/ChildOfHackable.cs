// Stand-in for the LimbHacker plug-in's ChildOfHackable component, which marks a sprite as part of a
// sliceable object. It holds nothing; the game only removes it.
using UnityEngine;

public class ChildOfHackable : MonoBehaviour
{
}
