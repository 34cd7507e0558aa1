/*
 * Pressing C disables every ColorCorrectionCurves effect found on this object and its children,
 * then, half the time, re-enables one picked at random, so at most one is active.
 */
using UnityEngine;

public class ColorCorrectionRandomizator : MonoBehaviour {
    private UnityStandardAssets.ImageEffects.ColorCorrectionCurves[] color_correction_scripts;
    void Awake () {
        color_correction_scripts = GetComponentsInChildren<UnityStandardAssets.ImageEffects.ColorCorrectionCurves> ();
    }
    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown (KeyCode.C)) {
            randomize ();
        }
    }
    private void randomize(){
        foreach (UnityStandardAssets.ImageEffects.ColorCorrectionCurves color_script in color_correction_scripts) {
            color_script.enabled = false;
        }
        // Integer Random.Range excludes its maximum, so this yields 0 or 1.
        if (Random.Range (0, 2) == 1) {
            color_correction_scripts [Random.Range (0, color_correction_scripts.Length)].enabled = true;
        }

    }
}
