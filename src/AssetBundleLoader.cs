/*
 * Loads a typed asset from Resources by name inside a coroutine, leaving the result in asset and
 * stepping progress from 0 to 1 across frames; callAsync throws instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class AssetBundleLoader : ALTARIOAsyncOperation
{
    public UnityEngine.Object asset = null;

    public override IEnumerator callAsync(params object[] arguments)
    {
        throw new System.Exception("Error: Don't use this function (AssetBundleLoader:callAsync)");
    }

    public IEnumerator downloadAssetBundle<T>(ObscuredString asset_name, ObscuredString url, ObscuredInt version) where T : UnityEngine.Object
    {
        asset = null;
        progress = 0.0f;
        yield return 0;
        progress = 0.5f;
        // Resources.Load returns null when no asset of type T has that name, which the check below
        // logs.
        asset = Resources.Load(asset_name, typeof(T));

        if (asset == null)
            Debug.Log("Failed to load asset \"" + asset_name + "\"");
        else
            Debug.Log("Successfully loaded asset \"" + asset_name + "\"");
        progress = 0.9f;
        yield return null;
        progress = 1.0f;
    }
}
