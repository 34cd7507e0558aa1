// Stand-in for the namespace of a state-machine plug-in.
// New_Player_ShootingType only imports it with `using StateMachine;` and calls nothing from it.
// C# needs at least one type for a namespace to exist, so this declares one empty internal placeholder class.
namespace StateMachine
{
    internal static class StateMachinePlaceholder
    {
    }
}
