/*
 * Shows daily, weekly, monthly and lifetime leaderboards, plus a champions tab, inside one shared
 * content panel. Start fetches each board from PlayerDatabaseGarbage and creates one row from the
 * prefab per leader, all under the same panel, with only the daily rows left active. A tab switch
 * recolors the tab buttons and changes which array's row objects are active. The arrays therefore
 * also record which GameObject belongs to which board. The champions tab only hides every board
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderboardsUI : MonoBehaviour
{
    /// <summary>
    /// Passed to getLeaderboards to choose which period's board is fetched.
    /// </summary>
    public enum LeaderboardType
    {
        Daily = 0,
        Weekly = 100,
        Monthly = 200,
        Lifetime = 300
    }

    /// <summary>
    /// Holds one row's data plus the GameObject created for it. Being a struct, the object must be
    /// stored through the array index, as instantiateLeaderboards does, and not into a copy.
    /// </summary>
    public struct LeaderboardLeader
    {
        public GameObject leader_object;
        public ObscuredInt position;
        public ObscuredString name;
        public ObscuredInt score;
    }

    /// <summary>
    /// These stay null until loadLeaderboards in Start; enableLeaderboardByType indexes its array
    /// directly, so the tab buttons depend on Start having filled them.
    /// </summary>
    protected LeaderboardLeader[] daily_leaders = null;
    protected LeaderboardLeader[] weekly_leaders = null;
    protected LeaderboardLeader[] monthly_leaders = null;
    protected LeaderboardLeader[] lifetime_leaders = null;

    /// <summary>
    /// Tracks the tab drawn with the selected colors; Start sets it to daily_tab to match the daily
    /// rows being the only active ones.
    /// </summary>
    protected GameObject selected_tab = null;
    /// <summary>
    /// Assigned in the Inspector; all four default to white.
    /// </summary>
    public Color selected_tab_color = Color.white;
    public Color deselected_tab_color = Color.white;
    public Color selected_text_color = Color.white;
    public Color deselected_text_color = Color.white;

    public GameObject leaderboards_leader_ui_prefab;
    public GameObject leaderboards_content_panel;

    public GameObject daily_tab;
    public GameObject weekly_tab;
    public GameObject monthly_tab;
    public GameObject lifetime_tab;
    public GameObject champions_tab;

    private void Start()
    {
        SuperLogger.Log("LeaderboardsUI Start");
        // Set directly, without selectNewTab, so the daily tab's colors are not changed here and
        // its first look comes from the scene.
        selected_tab = daily_tab;
        // Loading must come first, because instantiateLeaderboards loops over the four arrays that
        // it fills.
        loadLeaderboards();
        instantiateLeaderboards();
    }


    public void dailyTab_Button()
    {
        // A click on the already active tab returns early, so the same rows are not hidden and
        // shown again.
        if (daily_tab == selected_tab)
        {
            return;
        }
        selectNewTab(daily_tab);
        enableLeaderboardByType(daily_leaders);
    }

    public void weeklyTab_Button()
    {
        if (weekly_tab == selected_tab)
        {
            return;
        }
        selectNewTab(weekly_tab);
        enableLeaderboardByType(weekly_leaders);
    }

    public void monthlyTab_Button()
    {
        if (monthly_tab == selected_tab)
        {
            return;
        }
        selectNewTab(monthly_tab);
        enableLeaderboardByType(monthly_leaders);
    }

    public void lifetimeTab_Button()
    {
        if (lifetime_tab == selected_tab)
        {
            return;
        }
        selectNewTab(lifetime_tab);
        enableLeaderboardByType(lifetime_leaders);
    }

    public void championsTab_Button()
    {
        if (champions_tab == selected_tab)
        {
            return;
        }
        selectNewTab(champions_tab);
        // The champions tab has no row array here, so selecting it only hides all four boards.
        disableAllLeaderboards();
    }


    protected void disableAllLeaderboards()
    {
        disableLeaderboardByType(daily_leaders);
        disableLeaderboardByType(weekly_leaders);
        disableLeaderboardByType(monthly_leaders);
        disableLeaderboardByType(lifetime_leaders);
    }

    protected void disableLeaderboardByType(LeaderboardLeader[] leaders)
    {
        // Guards against a board that is still null or came back empty, so disableAllLeaderboards
        // works before loading and for missing boards.
        if (leaders == null || leaders.Length < 1)
        {
            return;
        }
        for (int i = 0; i < leaders.Length; i++)
        {
            leaders[i].leader_object.SetActive(false);
        }
    }

    protected void enableLeaderboardByType(LeaderboardLeader[] leaders)
    {
        // All four boards share one content panel, so every row is hidden first and only the
        // requested board is then shown. Example: going from weekly to monthly hides the weekly
        // rows and shows the monthly ones.
        disableAllLeaderboards();
        for (int i = 0; i < leaders.Length; i++)
        {
            leaders[i].leader_object.SetActive(true);
        }
    }


    protected void selectNewTab(GameObject new_tab)
    {
        // The old tab gets its deselected colors before selected_tab is replaced; otherwise it
        // would keep the selected look.
        deselectCurrentTab();
        selected_tab = new_tab;
        // Each tab needs an Image on itself and a Text on itself or a child for these recolors.
        selected_tab.GetComponent<Image>().color = selected_tab_color;
        selected_tab.GetComponentInChildren<Text>().color = selected_text_color;
    }

    protected void deselectCurrentTab()
    {
        if (selected_tab != null)
        {
            selected_tab.GetComponent<Image>().color = deselected_tab_color;
            selected_tab.GetComponentInChildren<Text>().color = deselected_text_color;
            // Cleared here and set again right after in selectNewTab.
            selected_tab = null;
        }
    }


    protected void loadLeaderboards()
    {
        // Every board is requested with the same count of 20.
        daily_leaders = PlayerDatabaseGarbage.getLeaderboards(LeaderboardType.Daily, 20);
        weekly_leaders = PlayerDatabaseGarbage.getLeaderboards(LeaderboardType.Weekly, 20);
        monthly_leaders = PlayerDatabaseGarbage.getLeaderboards(LeaderboardType.Monthly, 20);
        lifetime_leaders = PlayerDatabaseGarbage.getLeaderboards(LeaderboardType.Lifetime, 20);
    }

    protected void instantiateLeaderboards()
    {
        // Daily rows are left active because the daily tab is the one selected in Start.
        for (int i = 0; i < daily_leaders.Length; i++)
        {
            GameObject new_leaderboards_leader_ui = Instantiate(leaderboards_leader_ui_prefab);
            new_leaderboards_leader_ui.transform.position = new Vector2(new_leaderboards_leader_ui.transform.position.x, new_leaderboards_leader_ui.transform.position.y);
            // With worldPositionStays false, the prefab keeps its local layout values relative to
            // the panel rather than its world position.
            new_leaderboards_leader_ui.transform.SetParent(leaderboards_content_panel.transform, false);
            // Position, name and score are copied into the row's own text fields.
            new_leaderboards_leader_ui.GetComponent<LeaderboardsLeaderUI>().setTextFields(daily_leaders[i].position, daily_leaders[i].name, daily_leaders[i].score);
            // Written back through the array index so the stored struct, not a local copy, records
            // the row object.
            daily_leaders[i].leader_object = new_leaderboards_leader_ui;
        }

        for (int i = 0; i < weekly_leaders.Length; i++)
        {
            GameObject new_leaderboards_leader_ui = Instantiate(leaderboards_leader_ui_prefab);
            new_leaderboards_leader_ui.transform.position = new Vector2(new_leaderboards_leader_ui.transform.position.x, new_leaderboards_leader_ui.transform.position.y);
            new_leaderboards_leader_ui.transform.SetParent(leaderboards_content_panel.transform, false);
            new_leaderboards_leader_ui.GetComponent<LeaderboardsLeaderUI>().setTextFields(weekly_leaders[i].position, weekly_leaders[i].name, weekly_leaders[i].score);
            weekly_leaders[i].leader_object = new_leaderboards_leader_ui;
            // Rows of the other boards are hidden right after creation, so only daily rows show at
            // first.
            new_leaderboards_leader_ui.SetActive(false);
        }

        for (int i = 0; i < monthly_leaders.Length; i++)
        {
            GameObject new_leaderboards_leader_ui = Instantiate(leaderboards_leader_ui_prefab);
            new_leaderboards_leader_ui.transform.position = new Vector2(new_leaderboards_leader_ui.transform.position.x, new_leaderboards_leader_ui.transform.position.y);
            new_leaderboards_leader_ui.transform.SetParent(leaderboards_content_panel.transform, false);
            new_leaderboards_leader_ui.GetComponent<LeaderboardsLeaderUI>().setTextFields(monthly_leaders[i].position, monthly_leaders[i].name, monthly_leaders[i].score);
            monthly_leaders[i].leader_object = new_leaderboards_leader_ui;
            new_leaderboards_leader_ui.SetActive(false);
        }

        for (int i = 0; i < lifetime_leaders.Length; i++)
        {
            GameObject new_leaderboards_leader_ui = Instantiate(leaderboards_leader_ui_prefab);
            new_leaderboards_leader_ui.transform.position = new Vector2(new_leaderboards_leader_ui.transform.position.x, new_leaderboards_leader_ui.transform.position.y);
            new_leaderboards_leader_ui.transform.SetParent(leaderboards_content_panel.transform, false);
            new_leaderboards_leader_ui.GetComponent<LeaderboardsLeaderUI>().setTextFields(lifetime_leaders[i].position, lifetime_leaders[i].name, lifetime_leaders[i].score);
            lifetime_leaders[i].leader_object = new_leaderboards_leader_ui;
            new_leaderboards_leader_ui.SetActive(false);
        }
    }
}
