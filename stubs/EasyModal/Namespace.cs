// Stand-in for the namespace of the EasyModal dialog plug-in.
// GameMode only imports it with `using EasyModal;` and calls nothing from it.
// C# needs at least one type for a namespace to exist, so this declares one empty internal placeholder class.
namespace EasyModal
{
    internal static class EasyModalPlaceholder
    {
    }
}
