/*
 * Public handlers that mark the account type as "Cheater" or quit the application.
 */
using UnityEngine;

public class InjectionChecker : MonoBehaviour {

    public void setPlayerAccountTypeAsCheater() {
        Debug.LogWarning("Cheating detected");
        Account.account_type = "Cheater";
    }

    public void quit() {
        Application.Quit();
    }
}
