// Stand-in for the namespace of DarkTonic's MasterAudio sound plug-in.
// The versus game modes and VersusModeStartIndicator only import it with `using DarkTonic.MasterAudio;` and call nothing from it.
// C# needs at least one type for a namespace to exist, so this declares one empty internal placeholder class.
namespace DarkTonic.MasterAudio
{
    internal static class MasterAudioPlaceholder
    {
    }
}
