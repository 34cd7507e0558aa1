/*
 * Speeds up the whole game while the augment is active. Awake records the global Time.timeScale,
 * activateAugment swaps in adjusted_time_scale, and deactivateAugment puts the recorded value
 * back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AugmentAlwaysFastMotion : AugmentObject 
{
    protected ObscuredFloat original_time_scale;

    public ObscuredFloat adjusted_time_scale = 2.00f;

    public override void Awake()
    {
        base.Awake();
        // The scale is captured only here, so deactivation restores the value that was in effect
        // at Awake. For example, 1 becomes 2 on activation and goes back to 1 afterwards.
        original_time_scale = Time.timeScale;
    }
    public override void Start()
    {
        base.Start();
    }
    public override void Update()
    {
        base.Update();
    }
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void OnDisable()
    {
        base.OnDisable();
    }
    public override void activateAugment()
    {
        base.activateAugment();
        Time.timeScale = adjusted_time_scale;
    }
    public override void deactivateAugment()
    {
        base.deactivateAugment();
        Time.timeScale = original_time_scale;
    }
}
