using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Blinks the object's renderers to show it was hit: startFlash hides and shows them flash_amount
/// times, each blink lasting flash_duration seconds. It runs as a coroutine, so the object must be
/// active.
/// </summary>
public class SpriteFlasher : MonoBehaviour
{
    public ObscuredInt flash_amount = 2;
    public ObscuredFloat flash_duration = 0.1f;

    protected Coroutine flash_coroutine;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// A new hit restarts the blinking from the beginning.
    /// </summary>
    public void startFlash()
    {
        if (flash_coroutine != null)
        {
            StopCoroutine(flash_coroutine);
        }
        flash_coroutine = StartCoroutine(flash());
    }

    protected IEnumerator flash()
    {
        Renderer[] renderers = GetComponents<Renderer>();

        for (int x = 0; x < flash_amount; x++)
        {
            setRenderersEnabled(renderers, false);
            yield return new WaitForSeconds(flash_duration / 2f);
            setRenderersEnabled(renderers, true);
            yield return new WaitForSeconds(flash_duration / 2f);
        }
        flash_coroutine = null;
    }

    protected void setRenderersEnabled(Renderer[] renderers, bool is_enabled)
    {
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = is_enabled;
        }
    }
}
