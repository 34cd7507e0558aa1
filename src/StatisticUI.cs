/*
 * Writes one statistic's name and value into the two assigned Text components of a single row.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StatisticUI : MonoBehaviour
{
    public Text statistic_name_text;
    public Text statistic_value_text;

    public void fillUIWithStatistic(ObscuredString stat_name, ObscuredString stat_value)
    { 
        statistic_name_text.text = stat_name;
        statistic_value_text.text = stat_value;
    }
}
