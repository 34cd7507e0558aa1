// Stand-in for the namespace of the DatabaseControl online-database plug-in.
// AccountInfoOverlayUI only imports it with `using DatabaseControl;` and calls nothing from it.
// C# needs at least one type for a namespace to exist, so this declares one empty internal placeholder class.
namespace DatabaseControl
{
    internal static class DatabaseControlPlaceholder
    {
    }
}
