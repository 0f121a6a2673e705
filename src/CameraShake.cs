/*
 * Shakes the Cinemachine camera on the same object through its Perlin noise component. Shake sets
 * the amplitude and frequency and starts a timer, and Update fades the amplitude linearly to zero
 * over that time. Other scripts reach it through the static Instance set in Awake.
 */
using UnityEngine;
using Unity.Cinemachine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;

    private CinemachineCamera cineCam;
    private CinemachineBasicMultiChannelPerlin noise;

    private float shakeDuration = 0f;
    private float originalDuration = 0f;
    private float shakeIntensity = 0f;
    private float shakeFrequency = 8f;

    void Awake()
    {
        Instance = this;
        cineCam = GetComponent<CinemachineCamera>();
        noise = cineCam.GetComponent<CinemachineBasicMultiChannelPerlin>();

        if (noise == null)
        {
            Debug.LogError("Missing CinemachineBasicMultiChannelPerlin on CinemachineCamera.");
        }
    }

    public void Shake(float intensity, float duration, float frequency = 8f)
    {
        if (noise == null) return;

        shakeIntensity = intensity;
        // A new call restarts the timer, so it replaces any shake still running rather than adding
        // to it.
        shakeDuration = originalDuration = duration;
        shakeFrequency = frequency;

        noise.AmplitudeGain = intensity;
        noise.FrequencyGain = frequency;
    }

    void Update()
    {
        if (shakeDuration > 0 && noise != null)
        {
            shakeDuration -= Time.deltaTime;

            // This is the elapsed fraction. With a duration of 0.3, after 0.15 s it is 0.5 and the
            // amplitude is half the intensity; once the timer passes zero the fraction exceeds 1
            // and Lerp clamps the amplitude to 0.
            float normalized = 1 - (shakeDuration / originalDuration);
            noise.AmplitudeGain = Mathf.Lerp(shakeIntensity, 0f, normalized);
        }
        else
        {
            if (noise != null && noise.AmplitudeGain != 0)
            {
                noise.AmplitudeGain = 0f;
            }
        }
    }
}
