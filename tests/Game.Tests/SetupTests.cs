using System.Collections;
using System.Linq;
using System.Reflection;
using OnePF;
using UnityEngine;
using Xunit;

// Set-up components of the start scene (store, push, recording), the anti-cheat handlers the
// detector calls, and the stress-test calls, each on its SDK or server stand-in.
[Collection("Game")]
public class SetupTests
{
    private readonly GameWorld world;

    public SetupTests(GameWorld world)
    {
        this.world = world;
    }

    [Fact]
    public void StorePushAndRecordingSetUpInitializeTheirSdks()
    {
        // Set before the frame that runs the set-up, so InitializeEveryPlay finds recording
        // supported and subscribes to ReadyForRecording.
        Everyplay.is_supported = true;
        GameObject go = new GameObject("SDKs");
        go.AddComponent<OpenIABSetup>();
        go.AddComponent<OneSignalInitialization>();
        InitializeEveryPlay everyplay = go.AddComponent<InitializeEveryPlay>();
        try
        {
            Engine.Frame();

            Assert.Equal(new[] { "iap1", "iap2", "iap3", "iap4", "iap5" },
                new[] { "5_lives_1200ft", "12_lives_2400ft", "50_lives_10000ft", "150_lives_25000ft", "500_lives_1000000ft" }
                    .Select(sku => OpenIAB.sku_map[OpenIAB_Android.STORE_GOOGLE][sku]));
            Assert.Equal(OpenIABSetup.google_play_store_key, OpenIAB.options.storeKeys[OpenIAB_Android.STORE_GOOGLE]);
            Assert.False(OpenIAB.options.checkInventory);
            Assert.Equal("YOUR_ONESIGNAL_APP_ID", OneSignal.app_id);
            Assert.Equal("YOUR_GOOGLE_PROJECT_NUMBER", OneSignal.google_project_number);
            Assert.NotNull(OneSignal.notification_handler);
            Assert.True(InitializeEveryPlay.supported);
            Assert.Contains(Everyplay.ReadyForRecording.GetInvocationList(), d => d.Target == everyplay);
        }
        finally
        {
            // Unhook and reset the static flags, or later tests in the "Game" collection would
            // still see this component as supported and subscribed.
            Everyplay.ReadyForRecording -= everyplay.OnReadyForRecording;
            Everyplay.is_supported = false;
            InitializeEveryPlay.supported = false;
            Object.Destroy(go);
            Engine.Frame();
        }
    }

    [Fact]
    public void DetectorMarksTheAccountAsCheaterWhichIsSavedWithItAndQuitQuits()
    {
        GameObject go = new GameObject("InjectionChecker");
        InjectionChecker checker = go.AddComponent<InjectionChecker>();
        string account_type = Account.account_type;
        try
        {
            checker.setPlayerAccountTypeAsCheater();
            Assert.Equal("Cheater", (string)Account.account_type);
            Assert.Equal("Cheater", savedAndFetchedAccountType());

            checker.quit();
            Assert.True(Engine.quit_requested);
        }
        finally
        {
            // Cleared so the engine does not act on the quit for later tests.
            Engine.quit_requested = false;
            // Restore the prior type and save it again, so the server copy matches what later
            // tests expect.
            Account.account_type = account_type;
            savedAndFetchedAccountType();
            Object.Destroy(go);
            Engine.Frame();
        }
    }

    [Fact]
    public void StressTestRunsItsLoadCyclesAndItsSaveCycleOnTheServer()
    {
        // The start's stress-test object; the server counts the tests under the player's name.
        int loads = stressTests("load", true), saves = stressTests("save", true);

        PlayerDatabase2.instance.stressTestLoadStart();
        GameWorld.runUntil(() => !stressTestInProgress());
        // A load run makes 39 tests. Equal counts with and without the ended filter show every one
        // was closed.
        Assert.Equal(loads + 39, stressTests("load", true));
        Assert.Equal(loads + 39, stressTests("load", false));

        PlayerDatabase2.instance.stressTestSaveStart();
        GameWorld.runUntil(() => !stressTestInProgress());
        Assert.Equal(saves + 1, stressTests("save", true));
        Assert.Equal(saves + 1, stressTests("save", false));
    }

    [Fact]
    public void StressTestAgainstADownServerRetriesAsAllowedThenReportsAndStops()
    {
        // Counts all load tests, ended or not, so even a test that was started and never ended
        // would show.
        int loads = stressTests("load", false);
        world.server.is_down = true;
        try
        {
            PlayerDatabase2.instance.stressTestLoadStart();
            GameWorld.runUntil(() => !stressTestInProgress());
            // Extra frames let any late retry happen before the count is checked.
            Engine.RunFrames(20);

            Assert.Equal(PlayerDatabaseUtils.MAX_REQUEST_RETRIES, (int)StressTestLoadStartAPI.retry_count);
            Assert.False(stressTestInProgress());
        }
        finally
        {
            world.server.is_down = false;
        }
        // A down server records no test, so the count stays unchanged.
        Assert.Equal(loads, stressTests("load", false));
    }

    // Saves the account as the game saves it, then fetches it back the same way.
    private static string savedAndFetchedAccountType()
    {
        PlayerDatabaseUtils.ObscuredResponseError[] save_errors = null;
        PlayerDatabase.saveAllAccountData((errors, actions) => save_errors = errors);
        // A null array means the callback has not run yet. An empty one means the save succeeded.
        GameWorld.runUntil(() => save_errors != null);
        Assert.Empty(save_errors);

        SaveAllAccountDataAPI.AllAccountData fetched = null;
        PlayerDatabase.fetchAllAccountData((errors, actions, data) => fetched = data);
        GameWorld.runUntil(() => fetched != null);
        return fetched.account_type;
    }

    private static bool stressTestInProgress()
    {
        // The field is an ObscuredBool and must be cast to it before it converts to a plain bool.
        return (bool)(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)typeof(PlayerDatabase2)
            .GetField("stress_test_in_progress", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    // The player's stress tests of a kind on the server (kept in its private state): all, or only the ended ones.
    private int stressTests(string kind, bool only_ended)
    {
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        IDictionary tests = (IDictionary)typeof(GameServer.ServerState).GetField("stress_tests", flags).GetValue(world.server.state);
        return tests.Values.Cast<object>().Count(test =>
            (string)test.GetType().GetField("kind", flags).GetValue(test) == kind
            && (string)test.GetType().GetField("username", flags).GetValue(test) == Account.username
            && (!only_ended || test.GetType().GetField("test_end_datetime", flags).GetValue(test) != null));
    }
}
