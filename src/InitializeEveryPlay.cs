/*
 * Keeps its object alive across scene loads, stores at Start whether Everyplay is supported in the
 * static supported flag, and prints when recording becomes ready.
 */
using UnityEngine;

public class InitializeEveryPlay : MonoBehaviour
{
	public static bool supported;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        print("Everyplay supported on this device: " + Everyplay.IsSupported());

        supported = Everyplay.IsSupported();

        Everyplay.ReadyForRecording += OnReadyForRecording;
    }

    public void OnReadyForRecording(bool enabled)
    {
        if (enabled)
        {
            print("Ready for recording.");
        }
    }

	
	
}
