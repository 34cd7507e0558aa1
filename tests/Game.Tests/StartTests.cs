using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start as the host runs it (host/: the Intro scene, the intro tapped away, frames until the
// main menu), each in a process of its own with its own saved data.
public class StartTests : GameTest
{
    readonly string server_url = ServerFixture.start().url.ToString();

    string start(string proxy)
    {
        string output = SceneObjects.startHost(data_path, proxy);
        Engine.Reset(); // reads the saved data the start left
        return output;
    }

    [Fact]
    public void FirstStartOpensTheMainMenuAsAGuest()
    {
        string output = start(server_url);

        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: Guest (guest)\nUser token: none", output);
        Assert.Contains("6 characters", output);
    }

    // A user who logged in before: logged in again with the saved token, under the name the server
    // returns; a token the server no longer knows falls back to a guest.
    [Fact]
    public void SavedTokenLogsTheUserBackInAndAStaleOneFallsBackToGuest()
    {
        PrefManager.createMissingPrefs();
        string username = "Starter" + Guid.NewGuid().ToString("N").Substring(0, 8);
        PlayerDatabaseUtils.ObscuredResponseError[] errors = null;
        CreateAccountAPI.CreateAccountData created = null;
        PlayerDatabase.createAccount("Ann", "Lee", username, username + "@example.com", "secret1", (e, a, d) => { errors = e; created = d; });
        Assert.True(Engine.RunUntil(() => errors != null, 600));
        errors = null;
        LoginAPI.LoginData login = null;
        PlayerDatabase.login(created.username, created.password, (e, a, d) => { errors = e; login = d; });
        Assert.True(Engine.RunUntil(() => errors != null, 600));
        Assert.Empty(errors);
        // As the login screen does for a new account: the account is set and its data saved.
        Account.user_token = login.user_token; Account.username = username; Account.is_guest = false;
        SaveAllAccountDataAPI.saveAllAccountData(new SaveAllAccountDataAPI.AllAccountData { username = username, deul_tokens = 321 }, (e, a) => errors = e);
        Assert.True(Engine.RunUntil(() => errors.Length == 0, 600));

        string output = start(server_url);
        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: " + username + " (logged in)\nUser token: present\nTokens: 321\n", output);
        // Renamed on another device: the next start takes the name the server returns.
        string renamed = "Renamed" + username.Substring(7);
        errors = null;
        PlayerDatabase.changeUsername(username, renamed, "secret1", (e, a) => errors = e);
        Assert.True(Engine.RunUntil(() => errors != null, 600));
        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: " + renamed + " (logged in)\nUser token: present\n", start(server_url));

        PrefManager.saveObjectToPrefs("user_token", PrefManager.createSimpleJSONNode("user_token", "no-longer-known"), "general_data");
        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: Guest (guest)\nUser token: none", start(server_url));
        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: Guest (guest)", start(server_url));
    }

    [Fact]
    public void UnreachableServerStopsTheStartWithTheGamesMessage()
    {
        System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        string output = start("http://127.0.0.1:" + port + "/");

        Assert.StartsWith("exit 1\nStart failed: ", output);
        Assert.Contains("Message shown: The game data could not be downloaded.", output);
    }

    // Old save data ("user_data" under "Guest", as JsonUtility wrote it; the 0.9.8 format nests it
    // under "all_user_data") is carried over on the first start, and only then.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OldSaveDataIsMigratedOnce(bool version_0_9_8)
    {
        var characters = new System.Collections.Generic.List<PlayerDatabaseGarbage.SerializableOwnedThingy> {
            new PlayerDatabaseGarbage.SerializableOwnedThingy { name = "Pooli" }, new PlayerDatabaseGarbage.SerializableOwnedThingy { name = "Gondalf" } };
        var weapons = new System.Collections.Generic.List<PlayerDatabaseGarbage.SerializableOwnedThingy> {
            new PlayerDatabaseGarbage.SerializableOwnedThingy { name = "Sandy Eagle" } };
        string old_data = version_0_9_8
            ? "{\"all_user_data\":" + JsonUtility.ToJson(new PlayerDatabaseGarbage.AccountDataVersion0_9_8 {
                current_character_name = "Gondalf", current_weapon_name = "Sandy Eagle", deul_tokens = 1234, player_level = 7,
                owned_characters = characters, owned_weapons = weapons }) + "}"
            : JsonUtility.ToJson(new PlayerDatabaseGarbage.AccountDataPreVersion0_9_8 {
                account_data = new PlayerDatabaseGarbage.AccountDataPreVersion0_9_8.SerializableAccountData {
                    current_character_name = "Gondalf", current_weapon_name = "Sandy Eagle", deul_tokens = 1234, player_level = 7 },
                owned_characters = new PlayerDatabaseGarbage.AccountDataPreVersion0_9_8.OwnedCharactersWrapper { owned_characters = characters },
                owned_weapons = new PlayerDatabaseGarbage.AccountDataPreVersion0_9_8.OwnedWeaponsWrapper { owned_weapons = weapons } });
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("user_data", "{\"Guest\":" + old_data + "}");

        string migrated = "Tokens: 1234\nLevel: 7\nLoot crates: 0\nCharacters owned: Gondalf, Pooli\n";
        string output = start(server_url);
        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: Guest (guest)", output);
        Assert.Contains(migrated, output);
        // Not again: the next start keeps the migrated save, though the old data is still there.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("user_data", "{\"Guest\":" + old_data.Replace("1234", "999") + "}");
        Assert.Contains(migrated, start(server_url));
    }
}
