// Stand-in that gives the UnityEngine.Rendering namespace a member, so the game's
// `using UnityEngine.Rendering;` directives resolve; the game uses nothing from it.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
    }
}
