// Stand-in for the Everyplay gameplay-recording plug-in: records nothing. Reports recording as
// unsupported unless a test sets is_supported; keeps the ReadyForRecording handlers it is given.
using System;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);

    // Test setting: what IsSupported reports.
    public static bool is_supported = false;

    // Handlers added by the game, readable (and invokable) by a test.
    public static ReadyForRecordingDelegate ReadyForRecording;

    public static bool IsSupported()
    {
        return is_supported;
    }
}
