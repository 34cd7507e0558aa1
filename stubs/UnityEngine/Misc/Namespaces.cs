// Stand-ins that give the UnityEngine.Playables and UnityEngine.SocialPlatforms namespaces a
// member, so the game's `using` directives for them resolve; the game uses nothing from either.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard
    {
    }
}
