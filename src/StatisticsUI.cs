/*
 * Builds the statistics panel each time this component is enabled and tears it down whenever it is
 * disabled. Enabling creates one prefab row per entry in StatisticInventory's string, integer,
 * float and datetime collections, in that order. It fills in each row's name and value as text and
 * tracks the row in statistic_ui_objects. Disabling destroys every tracked row and clears the
 * list, so rows from earlier openings do not pile up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StatisticsUI : MonoBehaviour
{
    public GameObject statistics_panel_object;
    public GameObject statistic_ui_prefab;

    protected List<GameObject> statistic_ui_objects = new List<GameObject>();

    private void OnEnable()
    {
        openUI();
    }

    private void OnDisable()
    {
        closeUI();
    }

    private void openUI()
    {
        instantiateStatisticUIObjects();
    }

    private void closeUI()
    {
        destroyStatisticUIObjects();
    }

    private void instantiateStatisticUIObjects()
    { 
        foreach(var statistic in StatisticInventory.owned_string_statistics)
        {
            // Passing false places the row relative to the panel's transform instead of keeping
            // the prefab's world placement.
            GameObject statistic_ui = Instantiate(statistic_ui_prefab, statistics_panel_object.transform, false);
            statistic_ui.GetComponent<StatisticUI>().fillUIWithStatistic(statistic.Value.name, statistic.Value.value);

            statistic_ui_objects.Add(statistic_ui);

        }

        foreach (var statistic in StatisticInventory.owned_integer_statistics)
        {
            GameObject statistic_ui = Instantiate(statistic_ui_prefab, statistics_panel_object.transform, false);
            // The value is cast to int before ToString, so integer statistics appear without
            // decimals; floats below use the current culture's default format.
            statistic_ui.GetComponent<StatisticUI>().fillUIWithStatistic(statistic.Value.name, ((int)statistic.Value.value).ToString());

            statistic_ui_objects.Add(statistic_ui);
        }

        foreach (var statistic in StatisticInventory.owned_float_statistics)
        {
            GameObject statistic_ui = Instantiate(statistic_ui_prefab, statistics_panel_object.transform, false);
            statistic_ui.GetComponent<StatisticUI>().fillUIWithStatistic(statistic.Value.name, ((float)statistic.Value.value).ToString());

            statistic_ui_objects.Add(statistic_ui);
        }

        foreach (var statistic in StatisticInventory.owned_datetime_statistics)
        {
            GameObject statistic_ui = Instantiate(statistic_ui_prefab, statistics_panel_object.transform, false);
            statistic_ui.GetComponent<StatisticUI>().fillUIWithStatistic(statistic.Value.name, statistic.Value.value.ToString());

            statistic_ui_objects.Add(statistic_ui);
        }
    }

    private void destroyStatisticUIObjects()
    {
        foreach (GameObject achievement in statistic_ui_objects)
        {
            Destroy(achievement);
        }

        // Clearing drops the references to the destroyed rows, so the next enable starts from an
        // empty list.
        statistic_ui_objects.Clear();
    }
}
