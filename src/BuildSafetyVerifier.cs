/*
 * Static build checks that hold a server URL constant for each environment. Readiness is reported
 * by logging error_message and returning false when it is non-empty, and true otherwise; isTesting
 * returns false.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public static class BuildSafetyVerifier
{
    public const string PROD_URL = "http://prod-server.example";
    public const string QA_URL = "http://qa-server.example";
    public const string LOCAL_URL = "http://127.0.0.1:7000";

    public static ObscuredBool isBuildReady()
    {
        ObscuredString error_message = string.Empty;

        if(error_message != string.Empty)
        {
            Debug.LogError(error_message);
            return false;
        }

        return true;
    }

    public static bool isTesting()
    {
        return false;
    }

    public static void deleteAllPrefs()
    {
    }
}
