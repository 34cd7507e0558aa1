using SimpleJSON;
using UnityEngine;
using Xunit;

public class PrefManagerTests : GameTest
{
    [Fact]
    public void SavedObjectIsReadBackAfterARestart()
    {
        PrefManager.createMissingPrefs();
        PrefManager.saveObjectToPrefs("user_token", PrefManager.createSimpleJSONNode("user_token", "abc"), "general_data");
        PrefManager.savePrefs();

        Engine.Reset();
        JSONNode node = PrefManager.getObjectFromPrefs("user_token", "general_data");

        Assert.Equal("abc", node["user_token"].Value);
    }
}
