/*
 * Fills a static table keyed by asset name from everything under the Resources "Sounds" folder.
 * Loading runs as a coroutine that yields fractional progress per asset, then sets is_done and
 * progress 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundBank : MonoBehaviour
{
    public static LoadSounds loadSounds = new LoadSounds();
    public static Dictionary<ObscuredString, AudioSource> sound_prefabs = new Dictionary<ObscuredString, AudioSource>();

    public class LoadSounds : ALTARIOAsyncOperation
    {
        public override IEnumerator callAsync(params object[] arguments)
        {
            progress = 0;

            var sounds = Resources.LoadAll("Sounds");
            int count = sounds.Length;
            for (ObscuredInt i = 0; i < count; i = i + 1)
            {
                // With 4 assets this reports 0, 0.25, 0.5 and 0.75, then 1 after the loop.
                progress = (float)i / count;
                ObscuredString sound_name = sounds[i].name;
                // A later asset with the same name overwrites the earlier entry; the "as" cast
                // stores null for any asset that is not an AudioSource.
                sound_prefabs[sound_name] = sounds[i] as AudioSource;
                yield return progress;
            }
            is_done = true;
            progress = 1;
            yield return 1f;
        }
    }
}
