using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Shows DemoItemInventory's current demo pack and lends it to the player once a rewarded ad has
/// been shown; the pack can be taken once per two-hour block.
/// </summary>
public class DemoItemsUI : MonoBehaviour
{
    [SerializeField] protected Text demo_items_text;
    [SerializeField] protected Text demo_time_remaining_text;
    [SerializeField] protected Button watch_ad_button;
    [SerializeField] protected Button close_button;

    void Awake()
    {
        watch_ad_button.onClick.AddListener(() => { watchAd_Button(); });
        close_button.onClick.AddListener(() => { close_Button(); });
    }

    void OnEnable()
    {
        DemoItemInventory.checkDemoPackExpiration();
        updateUI();
    }

    /// <summary>
    /// The pack rolls over at the next block boundary even while the screen stays open.
    /// </summary>
    void Update()
    {
        if (DemoItemInventory.current_demo_pack.demo_end_datetime <= DateTime.UtcNow)
        {
            DemoItemInventory.checkDemoPackExpiration();
            updateUI();
        }
        demo_time_remaining_text.text = DemoItemInventory.current_demo_pack.demo_time_remaining;
    }

    protected void updateUI()
    {
        DemoItemInventory.DemoPack demo_pack = DemoItemInventory.current_demo_pack;

        string demo_items = string.Empty;
        demo_items += getNamesAsLines(demo_pack.character_names);
        demo_items += getNamesAsLines(demo_pack.weapon_names);
        demo_items += getNamesAsLines(demo_pack.fashion_item_names);
        demo_items += getNamesAsLines(demo_pack.bullet_trail_names);
        demo_items += getNamesAsLines(demo_pack.scene_names);
        demo_items_text.text = demo_items;

        demo_time_remaining_text.text = demo_pack.demo_time_remaining;

        watch_ad_button.interactable = !demo_pack.ad_has_been_watched;
    }

    protected string getNamesAsLines(List<ObscuredString> names)
    {
        string lines = string.Empty;
        foreach (ObscuredString name in names)
        {
            lines += name + "\n";
        }
        return lines;
    }

    /// <summary>
    /// On this ad path success is reported by the loaded callback, not by a closed one.
    /// </summary>
    protected void watchAd_Button()
    {
        AdManager.demoDisplayRewardedVideo(onDemoAdLoaded, new AdManager.OnAdFailedCallback(AdManager.displayFailedToLoadAdMessage));
    }

    protected void onDemoAdLoaded()
    {
        DemoItemInventory.addCurrentDemoPack();
        updateUI();

        if (Localizer.current_language_name == "Russian")
        {
            UIManager.enableMessageWindow("Предметы доступны на " + (DemoItemInventory.DEMO_DURATION_IN_MINUTES / 60) + " ч.");
        }
        else
        {
            UIManager.enableMessageWindow("Enjoy these items for the next " + (DemoItemInventory.DEMO_DURATION_IN_MINUTES / 60) + " hours!");
        }
    }

    protected void close_Button()
    {
        GetComponentInParent<NewMainMenuUI>().showMainMenuCanvas();
        gameObject.SetActive(false);
    }
}
