/*
 * Runs client-side connection stress tests against the game server through a chain of asynchronous
 * API calls. A load test repeats a start request and its matching end request up to 39 times, and
 * each successful end callback triggers the next start. A save test does a single start/end pair.
 * Both kinds share the static stress_test_in_progress flag. The flag blocks a second run from
 * starting, and it is cleared on any error, on a zero test id, or when the run finishes. Awake
 * keeps the component alive across scene loads and publishes it through instance.
 */
using UnityEngine;
using BestHTTP;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerDatabase2 : MonoBehaviour {
    public static  ObscuredString username { get { return Account.username; } }

    /// <summary>
    /// Set in Awake, so it holds whichever instance woke up most recently.
    /// </summary>
    public static PlayerDatabase2 instance;

    public void Awake() {
        DontDestroyOnLoad(this);
        instance = this;
    }

    //this is used to test the stability of the user connection to the server.
    private static  ObscuredBool stress_test_in_progress = false;
    /// <summary>
    /// Counts load round trips in the current run; it is reset only when a load test starts.
    /// </summary>
    private static  ObscuredInt stress_test_load_start_counter = 0;

    public void stressTestLoadStart() {
        // Ignored while any load or save test is running, because both kinds of test share one
        // flag.
        if (stress_test_in_progress == false) {
            stress_test_in_progress = true;
            stress_test_load_start_counter = 0;
            stressTestLoadStart_private();
        }
    }

    public void stressTestSaveStart() {
        if (stress_test_in_progress == false) {
            stress_test_in_progress = true;
            stressTestSaveStart_private();
        }
    }


    private void stressTestLoadStart_private() {
        // With the counter reset to 0, starts run for values 0 to 38. A run therefore makes 39
        // start/end pairs before the else branch clears the flag.
        if (stress_test_load_start_counter < 39) {
            stress_test_load_start_counter++;

            StressTestLoadStartAPI.stressTestLoadStart(stressTestLoadStartCallback);
        }
        else {
            stress_test_in_progress = false;
        }
    }

    private void stressTestSaveStart_private() {
        StressTestSaveStartAPI.stressTestSaveStart(stressTestSaveStartCallback);
    }
    

    private void stressTestLoadEnd(ObscuredInt stress_test_id) {
        // A test id of 0 from the start response ends the run without sending the end request.
        if (stress_test_id == 0) {
            stress_test_in_progress = false;
            return;
        }

        StressTestLoadEndAPI.stressTestLoadEnd(stress_test_id, stressTestLoadEndCallback);
    }

    private void stressTestSaveEnd(ObscuredInt stress_test_id) {
        if (stress_test_id == 0) {
            stress_test_in_progress = false;
            return;
        }

        StressTestSaveEndAPI.stressTestSaveEnd(stress_test_id, stressTestSaveEndCallback);
    }
    

    /* Callbacks ---------------------------------------------- */

    private void stressTestLoadStartCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, ObscuredInt stress_test_id) {
        // Any server error aborts the run. getConcatenatedErrors writes the system messages to the
        // log before the flag is cleared.
        if (errors.Length != 0) {
            ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);

            stress_test_in_progress = false;

            return;
        }

        // getConcatenatedActions logs the server's actions, one per line.
        ObscuredString concatenated_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);

        stressTestLoadEnd(stress_test_id);
    }

    private void stressTestSaveStartCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, ObscuredInt stress_test_id) {
        if (errors.Length != 0) {
            ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);

            stress_test_in_progress = false;

            return;
        }

        ObscuredString concatenated_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);

        stressTestSaveEnd(stress_test_id);
    }

    private void stressTestLoadEndCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions) {
        if (errors.Length != 0) {
            ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);

            stress_test_in_progress = false;

            return;
        }

        ObscuredString concatenated_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);

        // Closes the loop: the next start request is made only after this end request succeeds.
        stressTestLoadStart_private();
    }

    private void stressTestSaveEndCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions) {
        if (errors.Length != 0) {
            ObscuredString concatenated_errors = PlayerDatabaseUtils.getConcatenatedErrors(errors);

            stress_test_in_progress = false;

            return;
        }

        ObscuredString concatenated_actions = PlayerDatabaseUtils.getConcatenatedActions(actions);

        // A save test is a single round trip, so success ends the run here.
        stress_test_in_progress = false;
    }
}
