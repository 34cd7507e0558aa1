using UnityEngine;

/// <summary>
/// One place for the game's trace lines; each is passed on to Debug.Log.
/// </summary>
public static class SuperLogger {
    public static void Log(string message) {
        Debug.Log(message);
    }
}
