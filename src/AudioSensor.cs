/*
 * Keeps the required AudioListener switched on only while this component is enabled. It fetches
 * the listener on first use and caches it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class AudioSensor : MonoBehaviour
{
    private AudioListener listener;

    public AudioListener Listener
    {
        get
        {
            if (listener == null)
            {
                listener = GetComponent<AudioListener>();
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
