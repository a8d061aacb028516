using UnityEngine;

/// <summary>
/// Shakes the camera about its rest position while shakeDuration is above 0, counting it down.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;

    public float shakeDuration;

    public float shakeAmount = 0.1f;

    Vector3 restPosition;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        restPosition = transform.position;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            transform.position = restPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shakeAmount;
            shakeDuration -= Time.deltaTime;
        }
        else
        {
            shakeDuration = 0f;
            transform.position = restPosition;
        }
    }
}
