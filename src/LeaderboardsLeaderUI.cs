using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One leaderboard row: shows a leader's position, name and score. LeaderboardsUI fills it right
/// after instantiating the prefab, so the text fields are set on the prefab rather than looked up.
/// </summary>
public class LeaderboardsLeaderUI : MonoBehaviour
{
    public Text position_text;
    public Text name_text;
    public Text score_text;

    public void setTextFields(ObscuredInt leader_position, ObscuredString leader_name, ObscuredInt leader_score)
    {
        position_text.text = leader_position.ToString();
        name_text.text = leader_name;
        score_text.text = leader_score.ToString();
    }
}
