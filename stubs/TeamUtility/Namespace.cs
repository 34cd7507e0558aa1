// Stand-in for the namespace of TeamUtility's input manager plug-in.
// AI_ShootingType only imports it with `using TeamUtility.IO;` and calls nothing from it.
// C# needs at least one type for a namespace to exist, so this declares one empty internal placeholder class.
namespace TeamUtility.IO
{
    internal static class TeamUtilityPlaceholder
    {
    }
}
