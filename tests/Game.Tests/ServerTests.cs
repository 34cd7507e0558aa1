using System;
using UnityEngine;
using Xunit;

// The game's own account calls against the server stand-in (see ServerFixture).
public class ServerTests : GameTest
{
    public ServerTests()
    {
        ServerFixture.start();
    }

    [Fact]
    public void NewAccountLogsInAndItsTokenIsStored()
    {
        PrefManager.createMissingPrefs();
        string username = "Tester" + Guid.NewGuid().ToString("N").Substring(0, 8);

        PlayerDatabaseUtils.ObscuredResponseError[] create_errors = null;
        CreateAccountAPI.CreateAccountData created = null;
        PlayerDatabase.createAccount("Ann", "Lee", username, username + "@example.com", "secret1",
            (errors, actions, data) => { create_errors = errors; created = data; });
        Assert.True(Engine.RunUntil(() => create_errors != null, 600));
        Assert.Empty(create_errors);

        PlayerDatabaseUtils.ObscuredResponseError[] login_errors = null;
        LoginAPI.LoginData login = null;
        PlayerDatabase.login(created.username, created.password,
            (errors, actions, data) => { login_errors = errors; login = data; });
        Assert.True(Engine.RunUntil(() => login_errors != null, 600));

        Assert.Empty(login_errors);
        Assert.Equal(username, (string)Account.username);
        Assert.False(string.IsNullOrEmpty(login.user_token));
        Assert.Equal((string)login.user_token, PrefManager.getObjectFromPrefs("user_token", "general_data")["user_token"].Value);
    }
}
