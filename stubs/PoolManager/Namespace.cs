// Stand-in for the namespace of PathologicalGames' PoolManager object-pooling plug-in.
// The versus game modes and VersusModeStartIndicator only import it with `using PathologicalGames;` and call nothing from it.
// C# needs at least one type for a namespace to exist, so this declares one empty internal placeholder class.
namespace PathologicalGames
{
    internal static class PoolManagerPlaceholder
    {
    }
}
