/*
 * Keeps the required ResonanceAudioListener switched on only while this component is enabled. The
 * listener is fetched on first use and cached.
 */
using UnityEngine;

[RequireComponent(typeof(ResonanceAudioListener))]
public class EnvironAudioSensor : MonoBehaviour
{
    private ResonanceAudioListener listener;

    public ResonanceAudioListener Listener
    {
        get
        {
            if (listener == null)
            {
                listener = GetComponent<ResonanceAudioListener>();
            }

            return listener;
        }
    }

    private void OnEnable()
    {
        Listener.enabled = true;
    }

    private void OnDisable()
    {
        Listener.enabled = false;
    }
}
