using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The scene load held behind the loading screen: ALTARIOSceneManager.LoadSceneAsync stores its
/// operation here with activation off, and whoever owns the screen (IntroScene) lets it through.
/// </summary>
public static class LoadingScreen
{
    public static AsyncOperation load_scene_async;

    public static ObscuredBool should_show_loading_screen = false;
}
